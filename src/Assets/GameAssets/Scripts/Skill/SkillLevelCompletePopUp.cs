/*
 * Shows the rewards and newly unlocked items for a skill that just levelled up. Init resolves the
 * skill from the popup data and takes its rewards for the level reached. It also gathers
 * decorations, dresses and body parts whose unlock matches that skill at its current level. A
 * coroutine then fills the grid with reward rows followed by unlocked-item rows. Collect submits
 * every shown reward to RewardManager and closes with the popup animation.
 */
using UnityEngine;
using System.Collections.Generic;
using FluxCore;
using System.Collections;
using System.Linq;
using com.calnero.requirements;
using com.calnero.managers.rewardManager;

public class SkillLevelCompletePopUp : PopUpBase
{
	public class PopUpData : PopUpDataBase
	{
		public SkillType Type;
	}

	public UIButton collectButton;
	public UITable iconLevelAligner;
	public UISprite itemBackground;

	[Header("Reward")]
	public UIGrid itemGrid;
	public GameObject rewardTemplate;
	public UIToggle shareCheckBox;
	public GameObject unlockedItemTemplate;

	ActiveSkill _activeSkill;

	protected override string onStartSoundFx
	{
		get { return "sfx_popup_skillup_appear"; }
	}

	public void CollectButton()
	{
		SingletonComponent<LogManager>.Instance.logAction(2300110, _activeSkill.Id);

		// Disabled before submitting, so further clicks cannot submit the rewards a second time.
		collectButton.GetComponent<UIButton>().enabled = false;

		// Without the inactive flag, only active RewardUI components are found, which covers the
		// reward rows that LoadRewardAndUnlocks activates.
		RewardUI[] items = this.gameObject.GetComponentsInChildren<RewardUI>();
		foreach (RewardUI item in items)
		{
			SingletonComponent<RewardManager>.Instance.SubmitReward(item.rewardInfo, 2300100, _activeSkill.Id);
		}
		ClosePopUpAnimation();
	}

	IEnumerator LoadRewardAndUnlocks(List<RewardData> rewards, List<ItemBase> unlockedItems)
	{
		// Layout depends on the combined count. With none, the grid's parent is removed; with more
		// than two, the scroll view is reset. Otherwise, when background is set, the background
		// narrows to (n+1)/5 of its width: for example, 2 items on a 500-wide sprite give 3 * 500
		// / 5 = 300.
		int totalItem = rewards.Count + unlockedItems.Count;
		if (totalItem == 0)
		{
			Destroy(this.itemGrid.transform.parent.gameObject);
		}
		else if (totalItem > 2)
		{
			this.itemGrid.GetComponentInParent<UIScrollView>().ResetPosition();
		}else if(background != null)
        {
			itemBackground.width = (totalItem + 1) * itemBackground.width / 5;
		}

		for (int i = 0; i < rewards.Count; i++)
		{
			GameObject itemGO = NGUITools.AddChild(this.itemGrid.gameObject, this.rewardTemplate);
			itemGO.name = "Reward" + rewards[i].Type;
			itemGO.SetActive(true);

			itemGO.GetComponent<RewardUI>().rewardInfo = rewards[i];
			// When unlocked items follow, every reward row keeps its divider; otherwise only the
			// last reward row has its divider turned off.
			if (unlockedItems.Count > 0)
			{
				itemGO.GetComponent<RewardUI>().ActivateDivider(true);
			}
			else if (i == (rewards.Count - 1))
			{
				itemGO.GetComponent<RewardUI>().ActivateDivider(false);
			}
		}

		this.itemGrid.Reposition();

		int cooldown = 0;
		for (int i = 0; i < unlockedItems.Count; i++)
		{
			GameObject go = NGUITools.AddChild(this.itemGrid.gameObject, unlockedItemTemplate);
			go.name = "UnlockedItem_ " + unlockedItems[i].ItemInfo.Name;
			go.SetActive(true);
			go.GetComponent<UnlockedItemUI>().SetUnlockedItem(unlockedItems[i], false, false);
			// cooldown is compared before it increments and is never reset. From the twelfth
			// unlocked item onward, each item repositions the grid and waits a frame.
			if(cooldown++ > 10)
			{
				this.itemGrid.Reposition();
				yield return null;
			}

			if (i == (unlockedItems.Count - 1))
			{
				go.GetComponent<UnlockedItemUI>().SetDividerStatus(false);
			}
		}
		this.itemGrid.Reposition();
	}

	void Start()
	{
		Init();
	}

	protected override void Init()
	{
		base.Init();

		if (collectButton != null)
		{
			EventDelegate.Add(collectButton.onClick, CollectButton);
		}

		PopUpData data = popUpData as PopUpData;

		if (data == null)
		{
			SingletonComponent<LogManager>.Instance.logError("Skill type must be defined", LogPriority.High, "SkillPopup", "Init");
			return;
		}

		shareCheckBox.gameObject.SetActive(ManagerBase<GameManager>.Instance.GetGameSettingBool("EnableWallpost", false));

		SkillUpdater skillUpdater = GetComponent<SkillUpdater>();
		skillUpdater.skillType = data.Type;
		skillUpdater.SkillInfoChanged += () => { iconLevelAligner.Reposition(); };

		_activeSkill = ManagerBase<SkillManager>.Instance.GetSkillDetails(data.Type);

		// Reads the reward entry at CurrentLevel - 1, for example entry 2 on reaching level 3.
		List<RewardData> rewards = _activeSkill.SkillInfo.GetRewards(_activeSkill.CurrentLevel - 1);

		Requirement refRequirement = new Requirement()
		{
			Type = RequirementType.CharacterSkillLevel,
			SubType = ManagerBase<SkillManager>.Instance.GetSkillDetails(data.Type).Id,
			Value = _activeSkill.CurrentLevel
		};

		List<ItemBase> unlockedItems = new List<ItemBase>();

		unlockedItems.AddRange(ManagerBase<StorageManager>.Instance.decorItemCollection.DecorationList.
			FindAll(d => d.IsUnlockedWithRequirement(refRequirement)).
			Cast<ItemBase>());

		unlockedItems.AddRange(ManagerBase<WardrobeManager>.Instance.dressCollection.DressList.
			FindAll(d => d.IsUnlockedWithRequirement(refRequirement)).
			Cast<ItemBase>());

		unlockedItems.AddRange(ManagerBase<WardrobeManager>.Instance.bodyPartCollection.BodyPartList.
			FindAll(d => d.IsUnlockedWithRequirement(refRequirement)).
			Cast<ItemBase>());

		this.StartCoroutine(LoadRewardAndUnlocks(rewards, unlockedItems));
	}
}
