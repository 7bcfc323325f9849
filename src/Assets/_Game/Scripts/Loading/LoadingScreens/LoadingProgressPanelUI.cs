/*
 * Modal spinner panel loaded from Resources, with its live instance tracked in a static. Awake
 * registers it, saves the touch state and blocks touch and popups while its tweens play; Start
 * schedules TimeOut, which runs the callback and closes the panel. ClosePanel reverses the scale
 * tween and restores touch and destroys the object when it ends, while CloseActivePanel destroys
 * at once.
 */
using UnityEngine;

public class LoadingProgressPanelUI : MonoBehaviour
{
	public static LoadingProgressPanelUI Instance;

	/// <summary>
	/// Static, so one callback is held for whichever panel is open; closing clears it so it cannot
	/// fire for a later panel.
	/// </summary>
	public static System.Action LodingProgressTimedOut;

	private bool touchInputState;

	private float timeout = 15f;

	public LocalizedLabelUI loadingInfo;

	public TweenRotation rotationTween;

	public TweenScale scaleTween;

	public static void CloseActivePanel()
	{
		if (Instance != null)
		{
			Instance.ClosePanel();
			ManagerBase<TouchManager>.Instance.EnableTouch(Instance.touchInputState);
			// Destroying immediately means the reverse tween's finish handler does not get to run,
			// so touch is restored just before.
			Object.DestroyImmediate(Instance.gameObject);
			Instance = null;
		}
	}

	public static void CreateLoadingProgress(string description, float timeout = 15f, System.Action timedOutCallback = null, params string[] replacementDic)
	{
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Panels/LoadingProgressPanel");
		if (prefab == null)
			return;
		GameObject gameObject = Object.Instantiate(prefab);
		Util.SetUiParent(gameObject, UIAnchor.Side.Center);
		// SetProgressDetails runs after Awake but before Start, so the timeout set here is the one
		// Invoke uses.
		gameObject.GetComponent<LoadingProgressPanelUI>().SetProgressDetails(description, timeout, replacementDic);
		if (timedOutCallback != null)
		{
			// A null callback leaves any callback set earlier in place.
			LodingProgressTimedOut = timedOutCallback;
		}
	}

	[ContextMenu("Close Panel")]
	public void ClosePanel()
	{
		EventDelegate.Add(scaleTween.onFinished, delegate
		{
			ManagerBase<TouchManager>.Instance.EnableTouch(touchInputState);
			Object.Destroy(base.gameObject);
		});
		ManagerBase<PopUpManager>.Instance.BlockPopUps = false;
		scaleTween.PlayReverse();
		LodingProgressTimedOut = null;
	}

	[ContextMenu("Open Panel")]
	public void OpenPanel()
	{
		touchInputState = ManagerBase<TouchManager>.Instance.isActive;
		ManagerBase<TouchManager>.Instance.EnableTouch(false);
		ManagerBase<PopUpManager>.Instance.BlockPopUps = true;
		scaleTween.PlayForward();
		rotationTween.PlayForward();
	}

	public void SetProgressDetails(string localizedKey, float timeoutDuration = 15f, params string[] replacementDic)
	{
		loadingInfo.SetLocalizationTextKey(localizedKey, replacementDic);
		timeout = timeoutDuration;
	}

	private void Awake()
	{
		Instance = this;
		if (scaleTween == null)
		{
			scaleTween = base.gameObject.GetComponentInChildren<TweenScale>();
		}
		if (rotationTween == null)
		{
			rotationTween = base.gameObject.GetComponentInChildren<TweenRotation>();
		}
		OpenPanel();
	}

	private void OnDestroy()
	{
		Instance = null;
	}

	private void Start()
	{
		Invoke("TimeOut", timeout);
	}

	private void TimeOut()
	{
		if (LodingProgressTimedOut != null)
		{
			LodingProgressTimedOut();
		}
		ClosePanel();
	}
}
