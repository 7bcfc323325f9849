/*
 * Presents one quest in the quest book. ResetInformation fills the icon, title, labels, a
 * serial-quest timer and a reward strip from aQuest, and sizes the strip's background to its
 * contents. OpenQuestPopUp moves a new or re-completed quest into IN_PROCESS, opens the matching
 * popup and closes the book. aQuest must be set before ResetInformation, and ResetInformation must
 * run before OpenQuestPopUp, which reads the serial flag that ResetInformation caches.
 */
using System;

using UnityEngine;

using FluxCore;

using com.calnero.quests;
using com.calnero.managers.rewardManager;

public class QuestBookButtonUI : BaseUI, IQuestSubscriber, IPoolable
{
	public ActiveQuest aQuest;
	public UIButton goButton;
	public GameObject newLabel;

	public UILabel order;
	public UnityEngine.GameObject progressLabel;
	public UISprite questIcon;

	public UILabel questTitle;

	public UITable rewards;

	public QuestTimerUI timer;

    /// <summary>
    /// Cached by ResetInformation from the quest info; OpenQuestPopUp and QuestRefreshed branch on
    /// it.
    /// </summary>
    private bool _isSerialQuest;

    #region Public Methods
	public void OpenQuestPopUp()
	{
		if (aQuest == null)
		{
			Debug.LogError("QuestPopUp --> OpenQuestPopUp --> activeQuest is null");
			return;
		}

		SingletonComponent<LogManager>.Instance.logAction(1405000, aQuest.Id);
		// Both NEW and IN_PROGRESS_AFTER_COMPLETE move to IN_PROCESS; only the NEW case logs the
		// extra action.
		if (aQuest.QuestState == QuestStateType.NEW || aQuest.QuestState == QuestStateType.IN_PROGRESS_AFTER_COMPLETE)
		{
			if (aQuest.QuestState == QuestStateType.NEW)
			{
				SingletonComponent<LogManager>.Instance.logAction(1404000, aQuest.Id);
			}
			aQuest.ChangeState(QuestStateType.IN_PROCESS);
		}

		// A serial quest gets the expire popup once its serial quest reports expired, and the
		// serial popup otherwise; any other quest gets QuestPopUp. Each popup receives aQuest as
		// its data.
		if (_isSerialQuest)
        {
            var serialQuest = SingletonComponent<QuestManager>.Instance.serialQuestCollection.FindSerialQuestById(aQuest.questInfo.SerialQuestInfo.Id);
            if (serialQuest.IsExpired())
            {
                ManagerBase<PopUpManager>.Instance.CreatePopUp("SerialQuestExpirePopUp", new PopUpMeta
                {
                    Data = new SerialQuestExpirePopUp.PopUpData
                    {
                        ActiveQuestInfo = aQuest
                    }
                });    
            }
            else
            {
                ManagerBase<PopUpManager>.Instance.CreatePopUp("SerialQuestPopUp", new PopUpMeta
                {
                    Data = new SerialQuestPopUp.PopUpData
                    {
                        ActiveQuestInfo = aQuest
                    }
                });    
            }
        }
        else
        {
			ManagerBase<PopUpManager>.Instance.CreatePopUp("QuestPopUp", new PopUpMeta
			{
				Data = new QuestPopUp.PopUpData
				{
					ActiveQuestInfo = aQuest
				}
			});
        }

		// Closes the quest book that contains this row once the popup has been requested.
		gameObject.GetComponentInParent<QuestBookPopUp>().CloseButtonClicked();
	}
    #endregion

    #region Presentation
	/// <summary>
	/// Spawns a pooled reward row under the rewards table; if the pool returns null, that reward is
	/// skipped.
	/// </summary>
	private void CreateQuestReward(RewardData reward)
	{
		var rewardObj = ObjectPool.Spawn(Resources.Load<GameObject>("Prefabs/Menu/Quest/QuestBookReward"));
		if (rewardObj == null)
		{
			return;
		}
		rewardObj.SetUiParent(rewards.gameObject);
		var rewardUi = rewardObj.GetComponent<QuestBookRewardUI>();
		rewardUi.reward = reward;
		rewardObj.name = FluxUtils.stringArrayToString(new[]
        {
            "QuestReward_" + reward.Type + "_" + reward.SubType
        });
		rewardUi.ResetInformation();
	}

	/// <summary>
	/// Asks the rewards table to lay out on its next update, which fires the onReposition handler
	/// added in ResetInformation.
	/// </summary>
	private void RefreshMenu()
	{
		rewards.repositionNow = true;
	}

	private void Start()
	{
		Init();
	}

	/// <summary>
	/// Releases the icon's atlas and passes each active reward row to PrepareForPool(true).
	/// </summary>
	public void PrepareForPool()
	{
		ManagerBase<AtlasManager>.Instance.ReleaseAtlas(questIcon);
        var rewardButtons = rewards.GetComponentsInChildren<QuestBookRewardUI>();
        foreach (var reward in rewardButtons)
        {
            reward.PrepareForPool(true);
        }
	}

	public void ResetInformation()
	{
		// Returns before touching any widget when the quest has no info.
		var questInfo = aQuest.questInfo;
		if (questInfo == null)
		{
		    return;
		}

		if (questIcon != null)
			ManagerBase<AtlasManager>.Instance.SetSprite(questIcon, questInfo.Thumbnail);
		
		// A divider is added after every reward and the last one is destroyed, so three rewards
		// leave two dividers between them.
		GameObject lastDivider = null;
		foreach (var reward in questInfo.Rewards)
		{
			CreateQuestReward(reward);
			lastDivider = rewards.gameObject.AddChild("Prefabs/Menu/Quest/QuestBookRewardDivider");
		}
		Destroy(lastDivider);

		// A serial quest gets the timer only when its serial quest is found; for any other quest
		// the timer is hidden.
		_isSerialQuest = questInfo.IsSerialQuest;
        if (questInfo.IsSerialQuest)
        {
			var serialQuest = SingletonComponent<QuestManager>.Instance.serialQuestCollection.FindSerialQuestById(questInfo.SerialQuestInfo.Id);
			if (serialQuest != null)
			{
				timer.SetSerialQuest(serialQuest);	
			}
        }
        else
        {
            timer.gameObject.SetActive(false);
        }

	    questTitle.text = questInfo.Name;
		if (newLabel != null)
		{
			newLabel.SetActive(aQuest.QuestState == QuestStateType.NEW);
		}

		if (progressLabel != null)
		{
			progressLabel.SetActive(aQuest.QuestState == QuestStateType.IN_PROGRESS_AFTER_COMPLETE);
		}

	    // Resizes the sprite on the table's parent to the content width plus 60, rounded up:
	    // content 173.2 wide gives a width of 234.
	    rewards.onReposition += () => {
            var contentBounds = NGUIMath.CalculateRelativeWidgetBounds(rewards.transform);
            rewards.transform.parent.GetComponent<UISprite>().width = Mathf.CeilToInt(contentBounds.size.x + 60f);
	    };
		RefreshMenu();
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
	/// Refreshes of other quests are ignored; for a serial quest the timer is set again from the
	/// current serial quest.
	/// </summary>
	public void QuestRefreshed(ActiveQuest activeQuest)
	{
		if (aQuest.Id != activeQuest.Id)
		{
			return;
		}

		if (_isSerialQuest)
		{
			var serialQuest = SingletonComponent<QuestManager>.Instance.serialQuestCollection.FindSerialQuestById(aQuest.questInfo.SerialQuestInfo.Id);
			if (serialQuest != null)
			{
				timer.SetSerialQuest(serialQuest);
				if (serialQuest.IsRewardExpired())
				{
				}
			}
		}
	}

	public void Subscribe()
	{
		SingletonComponent<QuestManager>.Instance.AddDelegate(this);
	}
	#endregion
}
