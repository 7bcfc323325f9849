/*
 * Drives the quest button's ribbons. It keeps the Ids of quests in NEW state, and when that set
 * becomes empty or non-empty, or a quest reaches IN_PROGRESS_AFTER_COMPLETE, it schedules
 * UpdateRibbonRoutine. The routine waits until the button is not hidden, then slides in the
 * progress ribbon or shows or hides the new-quest label and arrow. The progress ribbon hides
 * itself five seconds after appearing. Start must run before QuestRefreshed, because Start creates
 * newQuestList and finds the tweens.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using FluxCore;

using com.calnero.quests;

/// <summary>
/// Class to represent active quest objetct on UI.
/// It will show notification when new quest is created and progress when a task is completed
/// </summary>
public class QuestButtonUI : BaseUI, IQuestSubscriber
{
    private UnityEngine.Animation pencilAnimation;
    private bool haveProgress;

    private bool hideProgressRequested;
    private bool isHidden;
    /// <summary>
    /// Ids of quests currently in NEW state, seeded from QuestManager in Start; its changes between
    /// empty and non-empty drive the new label.
    /// </summary>
    private List<int> newQuestList;
    private QuestButtonNewArrow newArrow;

    [SerializeField]
    private GameObject newLabelGO;
    private TweenPosition progresLabelTweenPosition;

    [SerializeField]
    private GameObject progressLabelGO;

	/// <summary>
	/// The pending UpdateRibbonRoutine, if any; UpdateRibbon stops it before starting a new one.
	/// </summary>
	private Coroutine _updateCoroutine;

	#region Private Methods

	/// <summary>
	/// Show new 
	/// </summary>
	private void EnableNewLabel()
	{
		PlayPencilAnimation("PencilNew");
		newLabelGO.GetComponent<TweenPosition>().PlayForward();

	    // Starts hiding any earlier arrow before a new one is added as a child.
	    if(newArrow != null)
	    {
            newArrow.HideArrow();
	    }

	    newArrow = gameObject.AddChild("Prefabs/Menu/Quest/QuestNewArrow").GetComponent<QuestButtonNewArrow>();
	}

	private void HideNewLabel()
	{
		newLabelGO.GetComponent<TweenPosition>().PlayReverse();

	    if (newArrow != null)
	    {
            newArrow.HideArrow();
	    }
	}

	/// <summary>
	/// The flag makes a second request do nothing while one is waiting, so each slide-in leads to a
	/// single hide after the delay.
	/// </summary>
	private IEnumerator HideProgressIn(float seconds)
	{
		if (!hideProgressRequested)
		{
			hideProgressRequested = true;
			yield return new WaitForSeconds(seconds);
			progresLabelTweenPosition.PlayReverse();
			hideProgressRequested = false;
		}
	}

	/// <summary>
	/// Editor context-menu test that plays the clip even if another clip is running.
	/// </summary>
	[ContextMenu("Play New Anim")]
	private void PlayNewAnim()
	{
		pencilAnimation.Play("PencilNew");
	}

	/// <summary>
	/// A clip that is already running is left alone, so a second trigger during that clip is
	/// dropped.
	/// </summary>
	private void PlayPencilAnimation(string animName)
	{
		if (!pencilAnimation.isPlaying)
		{
			pencilAnimation.Play(animName);
		}
	}

	[ContextMenu("Play Progress Anim")]
	private void PlayProgresaAnim()
	{
		pencilAnimation.Play("PencilProgress");
	}

	/// <summary>
	/// Show completed
	/// </summary>
	private void ShowProgress()
	{
		PlayPencilAnimation("PencilProgress");
		HideNewLabel();

		progresLabelTweenPosition.PlayForward();
	}

	private void Start()
	{
		Init();

		progresLabelTweenPosition = progressLabelGO.GetComponent<TweenPosition>();
		pencilAnimation = GetComponent<Animation>();
		newQuestList = SingletonComponent<QuestManager>.Instance.GetNewQuestIds();

		// The progress ribbon starts at its first frame, and the new label starts at its end frame
		// only when NEW quests exist.
		progresLabelTweenPosition.Sample(0, false);
		newLabelGO.GetComponent<TweenPosition>().Sample(newQuestList.Count > 0 ? 1 : 0, false);

		// When the progress ribbon finishes sliding in, it plays the particles and schedules its
		// own hide in five seconds. When it finishes sliding out, it clears haveProgress and
		// brings back the new label if NEW quests remain.
		EventDelegate.Add(progresLabelTweenPosition.onFinished, () => {
			if (UITweener.current.direction == AnimationOrTween.Direction.Forward)
			{
				progressLabelGO.GetComponentInChildren<ParticleSystem>().Play();
			    StartCoroutine(HideProgressIn(5));
			}
			else
			{
				haveProgress = false;
				if (newQuestList.Count > 0)
					newLabelGO.GetComponent<TweenPosition>().PlayForward();
			}
		});

		// Re-checks the hidden state each time the button's own position tween finishes.
		EventDelegate.Add(GetComponent<TweenPosition>().onFinished, UpdateHiddenState);

        if (QuestButtonHelperArrow.IsArrowShown())
        {
            gameObject.AddChild("Prefabs/Menu/Quest/QuestHelperArrow");
        }
	}

	private void UpdateHiddenState()
	{
		// The button counts as hidden whenever it is anywhere other than its tween's from
		// position.
		isHidden = !transform.localPosition.IsEqual(gameObject.GetComponent<TweenPosition>().from);
	}
	#endregion

	#region IQuestSubscriber implementation
	public void CancelSubscription()
	{
		if (SingletonComponent<QuestManager>.IsManagerActive())
		{
			SingletonComponent<QuestManager>.Instance.RemoveDelegate(this);
		}
	}

	/// <summary>
	/// The ribbon is updated only when the NEW set goes from empty to one Id or from one Id to
	/// empty, or when a quest reaches IN_PROGRESS_AFTER_COMPLETE. With Id 5 already NEW, Id 7
	/// becoming NEW gives two Ids and no update; once both leave NEW the count reaches 0 and the
	/// ribbon updates.
	/// </summary>
	public void QuestRefreshed(ActiveQuest aQuest)
	{
		if (aQuest == null)
		{
			SingletonComponent<LogManager>.Instance.logError("aQuest cannot be null");
			return;
		}

		bool shouldUpdateRibbon = false;

		if (aQuest.QuestState == QuestStateType.NEW)
		{
			if (!newQuestList.Contains(aQuest.Id))
			{
				newQuestList.Add(aQuest.Id);
				if (newQuestList.Count == 1)
				{
					shouldUpdateRibbon = true;
				}
			}
		}
		else
		{
			if (newQuestList.Remove(aQuest.Id))
			{
				if (newQuestList.Count == 0)
				{
					shouldUpdateRibbon = true;
				}
			}
		}

        if (aQuest.QuestState == QuestStateType.IN_PROGRESS_AFTER_COMPLETE)
        {
            haveProgress = true;
            shouldUpdateRibbon = true;
        }

        if (shouldUpdateRibbon)
        {
            UpdateRibbon();
        }
	}

	public void Subscribe()
	{
		SingletonComponent<QuestManager>.Instance.AddDelegate(this);
	}
	#endregion

	/// <summary>
	/// Restarting the routine means only the most recent request takes effect.
	/// </summary>
	private void UpdateRibbon()
	{
		if (_updateCoroutine != null)
			StopCoroutine(_updateCoroutine);

		_updateCoroutine = StartCoroutine(UpdateRibbonRoutine());
	}

	/// <summary>
	/// Waits 0.2 seconds, then polls every 0.5 seconds while the button is hidden; pending progress
	/// takes priority over the new label.
	/// </summary>
	private IEnumerator UpdateRibbonRoutine()
	{
		yield return new WaitForSeconds(0.2f);
			
		while(isHidden)
		{
			yield return new WaitForSeconds(0.5f);
		}

		if (haveProgress)
		{
			ShowProgress();
		}
		else
		{
			if (newQuestList.Count > 0)
				EnableNewLabel();
			else
				HideNewLabel();
		}
	}
}
