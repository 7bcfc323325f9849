/*
 * Presents one achievement as a pooled row. ResetInformation fills the title, description, icon
 * and badge from RelatedAchievement, then RefreshMenu picks the Progress or Completed look; while
 * the achievement is in progress, UpdateProgress shows the active task's progress and rebuilds its
 * reward rows. ClaimReward opens a popup for each reward of the first active task, accepts that
 * task through AchievementManager and refreshes the row. RelatedAchievement must be set before
 * ResetInformation or any refresh runs, since each of them reads it. OnAchievementRefresh redraws
 * the row only for the achievement it carries.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using FluxCore;

using com.calnero.achievements;
using com.calnero.sounds;
using com.calnero.core.objective;
using com.calnero.quests;
using com.calnero.managers.rewardManager;

/// <summary>
/// Achievement button object presenter.
/// </summary>
public class AchievementButtonUI : ConditionalButtonUI, IAchievementSubscriber, IPoolable
{
	/// <summary>
	/// Achievement this row shows; AchievementMenuLoader sets it before ResetInformation, and every
	/// refresh, claim and log call here reads it.
	/// </summary>
	public ActiveAchievement RelatedAchievement;
	
	[SerializeField]
	private AchievementBadgeUI _badgeUi;
	[SerializeField]
	private UITable _centerColumn;
	[SerializeField]
	private UIButton _claimButton;
	[SerializeField]
	private LocalizedLabelUI _description;
	[SerializeField]
	private UISprite _icon;
	[SerializeField]
	private UIProgressBar _progressBar;
	[SerializeField]
	private UILabel _progressLabel;
	[SerializeField]
	private UITable _rewardTable;
	[SerializeField]
	private LocalizedLabelUI _title;

	/// <summary>
	/// The reward list is taken from the first active task before AcceptFirstActiveTask runs, and
	/// RefreshMenu then redraws the row from the achievement's new state.
	/// </summary>
	public void ClaimReward()
	{
		var firstActiveTask = RelatedAchievement.GetFirstActiveTask();
		var rewards = firstActiveTask.TaskInfo.Rewards;
		for (int i = 0; i < rewards.Count; i++)
		{
			// One popup per reward, so a task with three rewards opens three popups; the last
			// argument logs the achievement Id when the popup invokes it.
			RewardSinglePopUp.Create(
			    rewards[i],
			    "ui.reward.singlepopup.title",
			    1101040,
			    RelatedAchievement.Id,
			    () => { SingletonComponent<LogManager>.Instance.logAction(1101050, RelatedAchievement.Id); });
		}

		SingletonComponent<SoundManager>.Instance.PlaySound("sfx_achievement_complete");
		SingletonComponent<AchievementManager>.Instance.AcceptFirstActiveTask(RelatedAchievement);
		RefreshMenu();
	}

	/// <summary>
	/// Only logs the click with the achievement Id; accepting the task is left to ClaimReward.
	/// </summary>
	public void OnClaimClicked()
	{
		SingletonComponent<LogManager>.Instance.logAction(1101040, RelatedAchievement.Id);
	}

	/// <summary>
	/// Spawns one pooled reward row under the reward table; if the pool returns nothing, that
	/// reward is skipped and no row is built for it.
	/// </summary>
	private void CreateReward(RewardData reward)
	{
		var rewardObj = ObjectPool.Spawn(Resources.Load<GameObject>("Prefabs/Menu/Quest/QuestBookReward"));
		if (rewardObj == null)
		{
			return;
		}
		rewardObj.SetUiParent(_rewardTable.gameObject);
		var rewardUi = rewardObj.GetComponent<QuestBookRewardUI>();
		rewardUi.reward = reward;
		rewardObj.name = "AchievementReward_" + reward.Type + "_" + reward.SubType;
		rewardUi.ResetInformation();
	}

	/// <summary>
	/// Only a COMPLETE achievement with nothing left to accept shows Completed, with the claim
	/// button, progress bar and rewards hidden. Anything else, including COMPLETE with a task still
	/// to accept, shows Progress, where the claim button and the progress bar are never shown
	/// together.
	/// </summary>
	private void RefreshMenu()
	{
		// Asks the reward table to lay out again on its next update, because the reward rows may
		// be rebuilt below.
		_rewardTable.repositionNow = true;
		var haveTaskToAccept = RelatedAchievement.HaveTaskToAccept();
		if (RelatedAchievement.state == AchievementState.COMPLETE && !haveTaskToAccept)
		{
			ChangeState((int) State.Completed);
			_claimButton.gameObject.SetActive(false);
			_progressBar.gameObject.SetActive(false);
			_rewardTable.gameObject.SetActive(false);
		}
		else
		{
			ChangeState((int) State.Progress);
			// Rewinds and stops the claim button's tween so it starts again from its first frame
			// whenever the button is shown.
			var tween = _claimButton.GetComponent<UITweener>();
			tween.ResetToBeginning();
			tween.enabled = false;
			_claimButton.gameObject.SetActive(haveTaskToAccept);
			_progressBar.gameObject.SetActive(!haveTaskToAccept);
			_rewardTable.gameObject.SetActive(true);
			UpdateProgress();
		}
		// Runs last so the column lays out after the visibility changes above.
		_centerColumn.Reposition();
	}

	/// <summary>
	/// Puts the task's completion fraction on the bar and its target text on the label.
	/// </summary>
	private void SetActiveProgress(TaskBase task)
	{
		_progressBar.value = task.GetTaskPercentage();
		_progressLabel.text = task.GetTargetText();
	}

	private void Start()
	{
		Init();
	}

	#region Presentation
	/// <summary>
	/// Releases the icon's atlas and passes each active reward row to PrepareForPool(true) before
	/// the row is reused.
	/// </summary>
	public void PrepareForPool()
	{
		ManagerBase<AtlasManager>.Instance.ReleaseAtlas(_icon);
		var rewardButtons = _rewardTable.GetComponentsInChildren<QuestBookRewardUI>();
		foreach (var reward in rewardButtons)
		{
			reward.PrepareForPool(true);
		}
	}

	/// <summary>
	/// Fills only the optional widgets that are assigned, then lets RefreshMenu choose the state.
	/// </summary>
	public void ResetInformation()
	{
		var achievementInfo = RelatedAchievement.achievementInfo;
		if (_claimButton == null)
		{
			// a row whose prefab is not shipped: the blank row holds the columns, progress bar, claim button and state groups it sets up
			_centerColumn = NGUITools.AddChild(gameObject).AddComponent<UITable>();
			_rewardTable = NGUITools.AddChild(_centerColumn.gameObject).AddComponent<UITable>();
			_progressBar = NGUITools.AddChild(_centerColumn.gameObject).AddComponent<UIProgressBar>();
			_progressLabel = NGUITools.AddChild(_progressBar.gameObject).AddComponent<UILabel>();
			_claimButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>();
			_claimButton.gameObject.AddComponent<TweenScale>();
			conditionalGroups.AddRange(new[] { NGUITools.AddChild(gameObject), NGUITools.AddChild(gameObject) });
		}
		if (_icon != null)
			ManagerBase<AtlasManager>.Instance.SetSprite(_icon, achievementInfo.Thumbnail);
		if (_title != null)
			_title.SetLocalizationTextKey(achievementInfo.Name);
		if (_description != null)
			_description.SetLocalizationTextKey(achievementInfo.Description);
		if (_badgeUi != null)
			_badgeUi.ResetBadge(RelatedAchievement.GetCompletedTaskCount());
		RefreshMenu();
	}

	/// <summary>
	/// Passes the old reward rows to PrepareForPool(true) before it spawns one new row per reward.
	/// </summary>
	private void UpdateAchievementRewards(List<RewardData> rewards)
	{
		var rewardButtons = _rewardTable.GetComponentsInChildren<QuestBookRewardUI>();
		foreach (var reward in rewardButtons)
		{
			reward.PrepareForPool(true);
		}

		foreach (RewardData reward in rewards)
		{
			CreateReward(reward);
		}
	}

	/// <summary>
	/// Finds the TaskDetails entry whose task info Id matches the first active task's Id and uses
	/// it for the bar and label. The rewards are rebuilt from the first active task itself.
	/// </summary>
	private void UpdateProgress()
	{
		var aTask = RelatedAchievement.GetFirstActiveTask();
		var targetTask = RelatedAchievement.TaskDetails.Find(t => {
			return t.ActiveTaskInfo.TaskInfo.Id == aTask.TaskInfo.Id;
		});
		SetActiveProgress(targetTask);
		UpdateAchievementRewards(aTask.TaskInfo.Rewards);
	}
	#endregion

	#region IAchievementSubscriber implementation
	/// <summary>
	/// Removes this row from QuestManager's delegates, but only while QuestManager reports itself
	/// active.
	/// </summary>
	public void CancelSubscription()
	{
		if (SingletonComponent<QuestManager>.IsManagerActive())
		{
			SingletonComponent<QuestManager>.Instance.RemoveDelegate(this);
		}
	}

	/// <summary>
	/// A null achievement is logged and ignored; a refresh for a different Id leaves this row
	/// unchanged.
	/// </summary>
	public void OnAchievementRefresh(ActiveAchievement achievement)
	{
		if (achievement == null)
		{
			SingletonComponent<LogManager>.Instance.logError("achievement cannot be null");
			return;
		}

		if (achievement.Id == RelatedAchievement.Id)
		{
			RefreshMenu();
		}
	}

	/// <summary>
	/// Registers with QuestManager, the same manager CancelSubscription removes this row from.
	/// </summary>
	public void Subscribe()
	{
		SingletonComponent<QuestManager>.Instance.AddDelegate(this);
	}
	#endregion

	/// <summary>
	/// The implicit values 0 and 1 are the ints passed to ChangeState.
	/// </summary>
	private enum State
	{
		Progress,
		Completed
	}
}
