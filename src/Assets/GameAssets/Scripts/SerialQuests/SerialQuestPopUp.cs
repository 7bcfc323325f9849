/*
 * Shows one step of a serial quest. Start reads the ActiveQuest from the popup data and fills the
 * title, description, progress indicator and series reward. It also spawns a pooled row for each
 * active task and each quest reward, and adds the quest giver. DestroyPopup returns those rows and
 * releases that giver. As a quest subscriber, the popup closes itself when the shown quest is
 * disabled or fully ended.
 */
using System;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using com.calnero.quests;
using com.calnero.managers.rewardManager;
using com.calnero.core.objective;

public class SerialQuestPopUp : PopUpBase, IQuestSubscriber

{
	public class PopUpData : PopUpDataBase
	{
		public ActiveQuest ActiveQuestInfo;
	}

	private QuestGiverInfo questGiverInfo;
	public GameObject serialQuestReward;
	public QuestTimerUI serialQuestTimer;
	public LocalizedLabelUI questDescription;
	public LocalizedLabelUI questTitle;
	public Transform questGiverTarget;
	public UIButton backButton;
	public UIButton closeButton;
	public UIGrid indicatorGrid;
	public UIGrid tasksGrid;
	public UILabel serialQuestOrder;
	public UIProgressBar questIndicator;
	public UISprite indicatorSprite;
	public UITable rewardsGrid;

	/// <summary>
	/// Holds every task and reward row spawned for this popup. A row is added only as the last step
	/// of its creation, so a row whose setup failed is never handed back to the pool.
	/// </summary>
	readonly List<GameObject> recycleList = new List<GameObject>();

	/// <summary>
	/// Destroys this popup first, then opens the quest book on its Quest tab and asks it to scroll
	/// back to its previous position.
	/// </summary>
	public void BackButtonClicked()
	{
		DestroyPopup();

		QuestBookPopUp.PopUpData popUpData = new QuestBookPopUp.PopUpData();
		popUpData.shouldScrollAtPreviousState = true;
		popUpData.selectedTab = QuestBookPopUp.QuestBookTabType.Quest;

		ManagerBase<PopUpManager>.Instance.CreatePopUp("QuestBookPopUp", new PopUpMeta() { Data = popUpData }, null, null);
	}

	public void CloseButtonClicked()
	{
		DestroyPopup();
	}

	public override void DestroyPopup()
	{
		foreach (GameObject dataObj in recycleList)
		{
			dataObj.PrepareForPool(true);
		}

		ManagerBase<CustomEvlevoManager>.Instance.ReleaseQuestGiver(questGiverInfo);

		base.DestroyPopup();
	}

	void CreateRewardUI(RewardData reward)
	{
		GameObject gameObject = null;

		try
		{
			// Spawns a pooled copy of the loaded prefab. If Spawn yields null, the ?? falls back
			// to building the row through MenuPrefabs under the rewards grid.
			gameObject = ObjectPool.Spawn(
				Resources.Load<GameObject>(
					"Prefabs/Menu/Quest/QuestPopUpReward")) ?? MenuPrefabs.QuestPopUpReward(rewardsGrid.gameObject);
			gameObject.SetUiParent(rewardsGrid.gameObject);

			QuestBookRewardUI rewardUI = gameObject.GetComponent<QuestBookRewardUI>();
			rewardUI.reward = reward;
			gameObject.name = "Reward_" + reward.Type + "_" + reward.SubType;

			rewardUI.ResetInformation();

			recycleList.Add(gameObject);
		}
		catch (Exception)
		{
			// Any failure while building the row is logged, and the half-made object is destroyed
			// at once instead of being added to recycleList.
			FluxCore.SingletonComponent<LogManager>.Instance.logError(FluxCore.FluxUtils.stringArrayToString(new object[] { "TaskUI creation failed", reward.Type }), LogPriority.Critical);
			UnityEngine.Object.DestroyImmediate(gameObject);
		}
	}

	void CreateTaskUI(ActiveTask activeTask)
	{
		GameObject gameObject = null;

		try
		{
			gameObject = ObjectPool.Spawn(
				Resources.Load<GameObject>(
					"Prefabs/Menu/Quest/TaskInfo")) ?? MenuPrefabs.TaskInfo(tasksGrid.gameObject);
			gameObject.SetUiParent(tasksGrid.gameObject);

			TaskUI taskUI = gameObject.GetComponent<TaskUI>();
			taskUI.activeTask = activeTask;
			gameObject.name = "Task_" + activeTask.TaskId;

			taskUI.ResetInformation();

			recycleList.Add(gameObject);
		}
		catch (Exception)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError(FluxCore.FluxUtils.stringArrayToString(new object[] { "TaskUI creation failed", activeTask.TaskId }), LogPriority.Critical);
			UnityEngine.Object.DestroyImmediate(gameObject);
		}
	}

	void RefreshGrids()
	{
		tasksGrid.Reposition();

		rewardsGrid.Reposition();
	}

	void Start()
	{
		Init();

		// The close button's tween plays on the popup itself, and the popup is destroyed only when
		// that tween finishes.
		UIPlayTween closeTween = closeButton.GetComponent<UIPlayTween>();
		closeTween.tweenTarget = this.gameObject;
		EventDelegate.Add(closeTween.onFinished, CloseButtonClicked);
		EventDelegate.Add(backButton.onClick, BackButtonClicked);

		PopUpData data = popUpData as PopUpData;

		if (data != null && data.ActiveQuestInfo != null)
		{
			Quest qData = FluxCore.SingletonComponent<QuestManager>.Instance.questCollection.FindQuestById(data.ActiveQuestInfo.Id);
			if (!qData.IsSerialQuest)
			{
				Debug.LogError("The quest is not a serial quest!");
			}
			SerialQuest sQuest = FluxCore.SingletonComponent<QuestManager>.Instance.serialQuestCollection.FindSerialQuestById(qData.SerialQuestInfo.Id);
			UpdateSerialQuestLabels(sQuest, qData);

			questDescription.SetLocalizationTextKey(qData.Description);

			foreach (ActiveTask task in data.ActiveQuestInfo.ActiveTaskList)
			{
				CreateTaskUI(task);
			}

			foreach (RewardData reward in qData.Rewards)
			{
				CreateRewardUI(reward);
			}

			RefreshGrids();

			// Kept so DestroyPopup releases the same quest giver that this coroutine adds at
			// questGiverTarget.
			questGiverInfo = FluxCore.SingletonComponent<QuestManager>.Instance.questCollection.FindQuestById(data.ActiveQuestInfo.Id).QuestGiverInfo;
			this.StartCoroutine(ManagerBase<CustomEvlevoManager>.Instance.AddQuestGiver(questGiverInfo, questGiverTarget));
		}
	}

	/// <summary>
	/// Splits the indicator sprite's width into one cell per quest and adds numberOfQuest - 1
	/// dividers. For example, 4 quests on a 400-wide sprite give 100-wide cells and 3 dividers, and
	/// index 2 sets the bar to 0.5.
	/// </summary>
	void UpdateIndicator(int index, int numberOfQuest)
	{		
		indicatorGrid.cellWidth = (float)indicatorSprite.width / (float)numberOfQuest;

		var GMobj = Resources.Load<GameObject>("Prefabs/Menu/Quest/SerialQuestDivider");

		// If the divider prefab does not load, no dividers are added, but the grid is still
		// repositioned and the bar value is still set.
		if (GMobj != null)
		for (int i = numberOfQuest - 1; i > 0; i--)
		{			
			NGUITools.AddChild(indicatorGrid.gameObject, GMobj);
		}

		indicatorGrid.Reposition();
		questIndicator.value = (float)index / (float)numberOfQuest;
	}

	void UpdateSerialQuestLabels(SerialQuest sQuest, Quest qData)
	{
		questTitle.SetLocalizationTextKey(qData.Name);

		int order = qData.SerialQuestInfo.Index;
		int numberOfQuest = sQuest.Quests.Count;	   

		serialQuestTimer.SetSerialQuest(sQuest);
		UpdateIndicator(order, numberOfQuest);

		// Only the first series reward is shown, and only when the series has any rewards.
		if (sQuest.Rewards.Count > 0)
		{		
			serialQuestReward.GetComponent<QuestBookRewardUI>().reward = sQuest.Rewards[0];
		}
	}

	public void CancelSubscription()
	{
		if (SingletonComponent<QuestManager>.IsManagerActive())
		{
			SingletonComponent<QuestManager>.Instance.RemoveDelegate(this);
		}
	}

	public void Subscribe()
	{
		SingletonComponent<QuestManager>.Instance.AddDelegate(this);
	}

	public void QuestRefreshed(ActiveQuest quest)
	{
		PopUpData popupdata = popUpData as PopUpData;

		// Ignores refreshes for other quests and calls made while this popup has no data.
		if (popupdata == null || quest.Id != popupdata.ActiveQuestInfo.Id)
		{
			return;
		}

		// Closes through the animated path rather than DestroyPopup directly.
		if (quest.QuestState == QuestStateType.Disabled || quest.IsEndedCompletely())
		{
			ClosePopUpAnimation();
		}
	}
}
