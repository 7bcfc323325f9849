using System;
using System.Collections.Generic;

using UnityEngine;

using com.calnero.xml;
using com.calnero.managers;
using com.calnero.managers.rewardManager;

using FluxCore;

/// <summary>
/// Shows a reached relation level with its unclaimed rewards and unlocked interactions. Collect
/// submits the displayed rewards.
/// </summary>
public class RelationLevelUpPopUp : PopUpBase
{
	public class PopUpData : PopUpDataBase
	{
		public bool IsRewardClaimed;
		public RelationLevel Level;
		public List<Interaction> UnlockedInteractions;
	}

	[SerializeField]
	private UIButton _collectButton;
	[SerializeField]
	private UISprite _itemBackground;
	[SerializeField]
	private UIGrid _itemGrid;
	[SerializeField]
	private UISprite[] _relationIconSprites;
	[SerializeField]
	private LocalizedLabelUI _relationTitle;
	[SerializeField]
	private GameObject _rewardTemplate;
	[SerializeField]
	private GameObject _unlockedItemTemplate;

	protected override void Init()
	{
		base.Init();

		PopUpData typedPopupData = popUpData as PopUpData;
		// Without data nothing is set up, including the collect button callback.
		if (typedPopupData == null)
		{
			SingletonComponent<LogManager>.Instance.logError("Level must be defined", LogPriority.IMPORTANT, "RelationLevelUpPopUp", "Init");
			return;
		}

		// Set level title
		this._relationTitle.SetLocalizationTextKey(typedPopupData.Level.Title);

		// Set icon sprite name to relation type icon sprite
		SpritePath spritePath = typedPopupData.Level.Type.GetBigIcon();
		if (spritePath != null)
		{
			// Make sure the atlas is loaded when the pop up is opened
			StartCoroutine(AtlasManager.Instance.LoadAtlas(this, spritePath.AtlasName));
			AtlasManager.Instance.SetSprites(this._relationIconSprites, spritePath);

			// Tint out locked levels
			for (int i = 0; i < this._relationIconSprites.Length; i++)
			{
				// Icons below Level stay white and the rest are grey, e.g. Level 3 lights indices
				// 0 to 2.
				this._relationIconSprites[i].color = i < typedPopupData.Level.Level
					? new Color(1f, 1f, 1f)
					: new Color(.5f, .5f, .5f);
			}
		}

		// Add confirm button callback
		EventDelegate.Add(this._collectButton.onClick, this.OnCollectButton);

		// Set up rewards and unlocked interactions
		List<RewardData> rewards = typedPopupData.Level.LevelUpRewards != null && !typedPopupData.IsRewardClaimed
			? typedPopupData.Level.LevelUpRewards
			: new List<RewardData>();
		List<Interaction> unlockedInteractions = typedPopupData.UnlockedInteractions != null
			? typedPopupData.UnlockedInteractions
			: new List<Interaction>();

		this.LoadRewardAndUnlocks(unlockedInteractions, rewards);
	}

	/// <summary>
	/// The atlas is released after base cleanup, keyed by this popup as it was loaded in Init.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Release the atlas if there is no other reference to this atlas.
		ManagerBase<AtlasManager>.Instance.ReleaseAtlas(this);
	}

	private void LoadRewardAndUnlocks(List<Interaction> unlockedInteractions, List<RewardData> rewards)
	{
		int numberOfItems = rewards.Count + unlockedInteractions.Count;

		if (numberOfItems == 0)
		{
			// Destroy background if no items
			GameObject.Destroy(this._itemBackground.transform.parent.gameObject);
		}
		else
		{
			// Arrange background size so there is 3 items for default size and
			// extend if there is more
			this._itemBackground.width = Mathf.CeilToInt(Mathf.Min(numberOfItems, 3) * this._itemGrid.cellWidth);
		}

		// Create unlocked interactions
		for (int i = 0; i < unlockedInteractions.Count; i++)
		{
			GameObject instanced = NGUITools.AddChild(this._itemGrid.gameObject, this._unlockedItemTemplate);
			instanced.name = "UnlockedInteraction_" + unlockedInteractions[i].Id;
			instanced.SetActive(true);

			// Interactions come before rewards, so this flag is true only for the last item in the
			// grid.
			instanced.GetComponent<UnlockedInteractionUI>().SetInteraction(unlockedInteractions[i],
				rewards.Count == 0 && i == unlockedInteractions.Count - 1);
		}

		// Create rewards
		for (int i = 0; i < rewards.Count; i++)
		{
			GameObject instanced = NGUITools.AddChild(this._itemGrid.gameObject, this._rewardTemplate);
			instanced.name = "Reward_" + rewards[i].Type;
			instanced.SetActive(true);

			RewardUI rewardComp = instanced.GetComponent<RewardUI>();
			rewardComp.rewardInfo = rewards[i];
			rewardComp.ActivateDivider(i == rewards.Count - 1);
		}

		// Set scroll view
		this._itemGrid.Reposition();

		// Set parents
		UIScrollView itemScrollview = this._itemGrid.GetComponentInParent<UIScrollView>();
		UIPanel itemPanel = itemScrollview.GetComponent<UIPanel>();

		// Clip widget
		itemPanel.SetRect(0, 0, this._itemBackground.width + itemPanel.clipSoftness.x, itemPanel.height);

		// Align it to center
		itemPanel.transform.localPosition = Vector3.zero;
		this._itemGrid.transform.localPosition = Vector3.zero;

		itemScrollview.ResetPosition();
	}

	private void OnCollectButton()
	{
		// Disabled first so a second click cannot submit the rewards twice.
		this._collectButton.GetComponent<UIButton>().enabled = false;

		// Only rewards instantiated as RewardUI children are submitted.
		RewardUI[] rewardsUI = gameObject.GetComponentsInChildren<RewardUI>();
		foreach (var rewardUI in rewardsUI)
		{
			SingletonComponent<RewardManager>.Instance.SubmitReward(rewardUI.rewardInfo);
		}

		ClosePopUpAnimation();
	}

	private void Start()
	{
		this.Init();
	}
}
