/*
 * One row in the skills pop-up for a decoration tied to a skill. It shows mastery pips, progress
 * toward the next mastery milestone, the rewards of the current mastery, and one action control
 * chosen from the item's ownership and placement state. SetSkillItem must run before
 * ResetInformation, because the refresh reads the decoration, skill item and optional active
 * record stored there. While subscribed to the skill manager, a usability change for the matching
 * decoration runs the state refresh again. Pooling releases the thumbnail atlas and returns the
 * spawned reward children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.requirements;
using com.calnero.managers.rewardManager;
using FluxCore;
using UnityEngine;

public sealed class SkillsPopUpItemDecoration : SkillsPopUpItemBase, ISkillItemSubscriber, ISubscriber
{
	/// <summary>
	/// Null when the player has no active record for this item; mastery then falls back to 1 and
	/// the milestone to 0.
	/// </summary>
	private ActiveSkillItem _activeSkillItem;

	[SerializeField]
	private UIButton _buildButton;

	[SerializeField]
	private UIButton _buyButton;

	[SerializeField]
	private TimeDifferenceUI _countdown;

	[SerializeField]
	private UISprite[] _masteryLevels;

	[SerializeField]
	private UIProgressBar _masteryProgressBar;

	[SerializeField]
	private UILabel _masteryProgressLabel;

	[SerializeField]
	private UIButton _placeButton;

	[SerializeField]
	private UITable _rewardTable;

	private SkillItem _skillItem;

	[SerializeField]
	private UIButton _useButton;

	/// <summary>
	/// Filled on first use with every action control, so that one can be shown and the rest hidden.
	/// </summary>
	private readonly List<GameObject> buttonList = new List<GameObject>();

	public Decoration Decoration { get; private set; }

	protected override void Init()
	{
		EventDelegate.Add(_buyButton.onClick, OnBuyClicked);
		EventDelegate.Add(_useButton.onClick, OnUseClicked);
		EventDelegate.Add(_placeButton.onClick, OnPlaceClicked);
		EventDelegate.Add(_buildButton.onClick, OnBuildClicked);
	}

	public void SetSkillItem(SkillItem skillItem, ActiveSkillItem activeSkillItem, Requirement skillRequirement)
	{
		Decoration = skillItem.DecorationInfo;
		_activeSkillItem = activeSkillItem;
		_skillItem = skillItem;
		if (skillRequirement == null)
		{
			// Without a requirement, only an error is logged and the base requirement is left as
			// it was.
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new object[2] { "Skill item does not have skill requirement item id : ", Decoration.ItemInfo.Id }), LogPriority.Critical, "SkillsPopUpItemDecoration", "SetSkillItem");
		}
		else
		{
			base.SetRequirement(skillRequirement);
		}
	}

	public override void ResetInformation()
	{
		base.ResetInformation();
		if (itemNameLabel != null)
			itemNameLabel.SetLocalizationTextKey(Decoration.ItemInfo.Name);
		UpdateSkillItemState();
	}

	public override void PrepareForPool()
	{
		base.PrepareForPool();
		// The atlas is released only while its manager is active, since pooling can also happen
		// from OnDestroy.
		if (ManagerBase<AtlasManager>.IsManagerActive())
		{
			ManagerBase<AtlasManager>.Instance.ReleaseAtlas(thumbnail);
		}
		if (_rewardTable == null)
		{
			return;
		}
		foreach (Transform child in _rewardTable.GetChildList())
		{
			child.gameObject.PrepareForPool();
		}
	}

	public override bool IsLocked()
	{
		return Decoration.ItemInfo.IsLocked();
	}

	public override void OnLockedStateClick()
	{
	}

	public override void OnUnlockedStateClick()
	{
	}

	/// <summary>
	/// Also runs the pool cleanup, so a row that is destroyed outright still releases its atlas and
	/// reward children.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		PrepareForPool();
	}

	protected override void SetThumbnail()
	{
		if (ManagerBase<AtlasManager>.IsManagerActive() && thumbnail != null)
		{
			ManagerBase<AtlasManager>.Instance.SetSprite(thumbnail, Decoration.ItemInfo.Thumbnail);
		}
	}

	private void ActivateActionButton(GameObject buttonGo)
	{
		// Built once from the serialized controls or from the fallbacks that UpdateSkillItemState
		// creates, so those must exist before the first call.
		if (buttonList.Count == 0)
		{
			buttonList.Add(_buyButton.gameObject);
			buttonList.Add(_useButton.gameObject);
			buttonList.Add(_placeButton.gameObject);
			buttonList.Add(_buildButton.gameObject);
			buttonList.Add(_countdown.gameObject);
		}
		foreach (GameObject button in buttonList)
		{
			if (button == buttonGo)
			{
				button.SetActive(true);
			}
			else
			{
				button.SetActive(false);
			}
		}
	}

	private void OnBuildClicked()
	{
		SingletonComponent<LogManager>.Instance.logAction(2304030, Decoration.ItemInfo.Id);
		ManagerBase<HouseManager>.Instance.TeleportAndUseDecorationItem(_activeSkillItem.GeneratedId);
	}

	private void OnBuyClicked()
	{
		SingletonComponent<LogManager>.Instance.logAction(2304010, Decoration.ItemInfo.Id);
		DecorationPanelFocusControl.ShowFocusOnItemGuide(Decoration.ItemInfo.Name);
	}

	private void OnPlaceClicked()
	{
		SingletonComponent<LogManager>.Instance.logAction(2304020, Decoration.ItemInfo.Id);
		StoragePanelFocusControl.ShowFocusOnItemGuide(Decoration.ItemInfo.Name);
	}

	private void OnUseClicked()
	{
		SingletonComponent<LogManager>.Instance.logAction(2304100, Decoration.ItemInfo.Id);
		ManagerBase<HouseManager>.Instance.TeleportAndUseDecorationItem(_activeSkillItem.GeneratedId);
	}

	private void RefreshMasteryLevel()
	{
		// With five pip sprites and mastery 2, the first two are shown and the other three hidden.
		int mastery = ((_activeSkillItem != null) ? _activeSkillItem.Mastery : 1);
		for (int i = 0; _masteryLevels != null && i < _masteryLevels.Length; i++)
		{
			_masteryLevels[i].gameObject.SetActive(i < mastery);
		}
	}

	private void RefreshMasteryProgress()
	{
		int mastery = ((_activeSkillItem != null) ? _activeSkillItem.Mastery : 1);
		int currentMilestone = _skillItem.GetMasteryByLevel(mastery).Milestone;
		// The next milestone comes from the next mastery level, or from the maximum mastery when
		// already at the last level. When the two milestones are equal, the label shows the raw
		// milestone value and the bar is full.
		int nextMilestone = ((mastery < _skillItem.Masteries.Count) ? _skillItem.GetMasteryByLevel(mastery + 1).Milestone : _skillItem.GetMaximumMastery().Milestone);
		int milestoneValue = ((_activeSkillItem != null) ? _activeSkillItem.Milestone : 0);
		if (_masteryProgressLabel != null)
			_masteryProgressLabel.text = ((currentMilestone != nextMilestone) ? Util.GetProgressStringFromCumulative(currentMilestone, nextMilestone, milestoneValue) : milestoneValue.ToString());
		if (_masteryProgressBar != null)
			_masteryProgressBar.value = ((currentMilestone != nextMilestone) ? Util.GetProgressFromCumulative(currentMilestone, nextMilestone, milestoneValue) : 1f);
	}

	private void RefreshRewards()
	{
		if (_rewardTable == null)
		{
			return;
		}
		int mastery = ((_activeSkillItem != null) ? _activeSkillItem.Mastery : 1);
		Mastery masteryByLevel = _skillItem.GetMasteryByLevel(mastery);
		// Earlier reward rows go back to the pool before new ones spawn, so repeated refreshes
		// don't pile up children.
		foreach (Transform child in _rewardTable.GetChildList())
		{
			child.gameObject.PrepareForPool();
		}
		GameObject original = Resources.Load<GameObject>("Prefabs/PopUpParts/SkillsPopUp/SkillsPopUpItemReward");
		foreach (RewardData milestoneReward in masteryByLevel.MilestoneRewards)
		{
			GameObject rewardObject = ObjectPool.SpawnUi(original, _rewardTable.gameObject);
			RewardUI rewardUI = rewardObject.GetComponent<RewardUI>();
			rewardUI.rewardInfo = milestoneReward;
			rewardUI.ResetInformation();
		}
		// Lays out the newly spawned reward rows.
		_rewardTable.Reposition();
	}

	public void CancelSubscription()
	{
		if (ManagerBase<SkillManager>.IsManagerActive())
		{
			ManagerBase<SkillManager>.Instance.RemoveDelegate(this);
		}
	}

	public void OnSkillItemUsableChange(ActiveSkillItem activeSkillItem)
	{
		// Events for other decorations are ignored, because every subscribed row gets every event.
		if (activeSkillItem.DecorationId == _skillItem.DecorationId)
		{
			UpdateSkillItemState();
		}
	}

	public void Subscribe()
	{
		ManagerBase<SkillManager>.Instance.AddDelegate(this);
	}

	private void UpdateSkillItemState()
	{
		// When the serialized controls are missing, plain child objects with new components are
		// created so the selection below always has targets. Only the buy button is checked.
		if (_buyButton == null)
		{
			_buyButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>();
			_useButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>();
			_placeButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>();
			_buildButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>();
			_countdown = NGUITools.AddChild(gameObject).AddComponent<TimeDifferenceUI>();
		}
		RefreshMasteryLevel();
		RefreshMasteryProgress();
		RefreshRewards();
		// Not owned shows buy; owned and in storage shows place. When it is placed in the house
		// with unfinished DIY, build is shown. Otherwise use is shown if usable, else the
		// countdown; a null active record only logs an error and leaves the earlier selection.
		if (ManagerBase<HouseManager>.Instance.ownedDecorations.ContainsKey(Decoration.ItemInfo.Id))
		{
			StorageElement storageElement = ManagerBase<StorageManager>.Instance.FindInStorageWithId(Decoration.ItemInfo.Id);
			if (storageElement == null)
			{
				DecorationItem decorationItem = ((_activeSkillItem != null) ? ManagerBase<HouseManager>.Instance.FindDecorationItemInHouse(_activeSkillItem.GeneratedId) : null);
				if (decorationItem != null && !decorationItem.isDIYComplete)
				{
					ActivateActionButton(_buildButton.gameObject);
				}
				else if (_activeSkillItem == null)
				{
					SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new object[2] { "SkillItem is null: ", Decoration.ItemInfo.Id }));
				}
				else
				{
					ActivateActionButton(_activeSkillItem.IsUsable ? _useButton.gameObject : _countdown.gameObject);
				}
			}
			else
			{
				ActivateActionButton(_placeButton.gameObject);
			}
		}
		else
		{
			ActivateActionButton(_buyButton.gameObject);
		}
		// The countdown is set up only when it is the control on show, using the cooldown the
		// skill manager reports for this item.
		if (_countdown.gameObject.activeSelf)
		{
			_countdown.SetDisplayFormat("ui.popup.skills.item.cooldown");
			_countdown.SetCountdown(ManagerBase<SkillManager>.Instance.GetActiveSkillItemCooldown(_activeSkillItem), 1f);
		}
	}
}
