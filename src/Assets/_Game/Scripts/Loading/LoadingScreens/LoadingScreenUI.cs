/*
 * Base loading screen kept across the scene change and registered in the static currentLoading.
 * DisplayLoadingScreen loads the scene and waits for the load, a change of active scene, a minimum
 * loading time and an extra wait. Meanwhile it reports estimated progress through SetProgress,
 * which subclasses override. It removes itself then if AutoRemoveLoading is set, and after a
 * further timeout if no SceneLoadingObserver is in the scene.
 */
using System.Collections;
using UnityEngine;

public class LoadingScreenUI : BaseUI
{
	public bool AutoRemoveLoading = true;

	private bool isLoaded;

	private float approxTime;

	private float loadingStart;

	public float MinLoadingTime;

	private UnityEngine.SceneManagement.Scene oldScene;

	public float WaitAfterSceneLoadTime;

	public ScreenOrientation orientation;

	public static LoadingScreenUI currentLoading;

	private float timeout = 7f;

	private void Awake()
	{
		currentLoading = this;
		Object.DontDestroyOnLoad(base.gameObject);
	}

	public virtual void LoadNextLevel(string nextLevel, float waitAfterSceneLoadTime = 1f)
	{
		WaitAfterSceneLoadTime = waitAfterSceneLoadTime;
		base.gameObject.SetActive(true);
		StartCoroutine(DisplayLoadingScreen(nextLevel));
	}

	private IEnumerator DisplayLoadingScreen(string level)
	{
		// Estimate for the bar: with MinLoadingTime 2 and a wait of 1 it reaches 100% at 3 s
		// unless loading ends first.
		approxTime = MinLoadingTime + WaitAfterSceneLoadTime;
		oldScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		loadingStart = Time.realtimeSinceStartup;
		if (Screen.orientation != orientation)
		{
			Screen.orientation = orientation;
			yield return new WaitForFixedUpdate();
		}
		base.gameObject.transform.SetParent(null);
		yield return new WaitForFixedUpdate();
		StartCoroutine(DummyLoader());
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		AsyncOperation status = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(level);
		while (!status.isDone)
		{
			yield return new WaitForSeconds(0.1f);
		}
		// isDone can turn true before the new scene is active, so the old scene is polled until it
		// is replaced.
		while (oldScene == UnityEngine.SceneManagement.SceneManager.GetActiveScene())
		{
			yield return new WaitForSeconds(0.1f);
		}
		float loadTime = Time.realtimeSinceStartup - loadingStart;
		// Pads up to the minimum, so a 0.5 s load with MinLoadingTime 2 waits 1.5 s more.
		if (loadTime < MinLoadingTime)
		{
			yield return new WaitForSeconds(MinLoadingTime - loadTime);
		}
		yield return new WaitForSeconds(WaitAfterSceneLoadTime);
		isLoaded = true;
		Application.backgroundLoadingPriority = ThreadPriority.High;
		if (AutoRemoveLoading)
		{
			RemoveLoadingScreen();
		}
		yield return new WaitForSeconds(timeout);
		// Fallback for scenes with no observer to call RemoveLoadingScreen.
		if (Object.FindObjectOfType<SceneLoadingObserver>() == null)
		{
			UnityEngine.SceneManagement.Scene activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
			FluxCore.SingletonComponent<LogManager>.Instance.logError("SceneLoadingObserver not found. Completing Loading!" + activeScene.name, FluxCore.LogPriority.High, "LoadingScreenUI", "DisplayLoadingScreen");
			RemoveLoadingScreen();
		}
	}

	private IEnumerator DummyLoader()
	{
		SetProgress(0f);
		float loadTime;
		do
		{
			loadTime = Time.realtimeSinceStartup - loadingStart;
			SetProgress(Mathf.Clamp01(loadTime / approxTime));
			yield return null;
		}
		while (loadTime < approxTime && !isLoaded);
		SetProgress(1f);
	}

	protected virtual void SetProgress(float progress)
	{
	}

	public virtual void RemoveLoadingScreen()
	{
		// Re-enables notifications and touch, destroys the screen and ends the game manager's
		// scene change if one is still flagged.
		FluxCore.SingletonComponent<NotificationManager>.Instance.Activate();
		ManagerBase<TouchManager>.Instance.EnableTouch(true);
		Util.SafetyDestroy(base.gameObject);
		if (ManagerBase<GameManager>.Instance.IsSceneChanging)
		{
			ManagerBase<GameManager>.Instance.OnSceneChange(false);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		currentLoading = null;
	}
}
