/*
 * Drives one celebrity entry in the friend menu: it shows the celebrity's name, picture,
 * daily-reward badge, relation icons and requirements, and switches between an unlocked state (0)
 * and a locked state (1). Start wires up child groups and loaders, then runs a full refresh; level
 * and home-value score notifications trigger the same refresh again. The unlock and visit actions
 * are public so buttons can call them, and both depend on celebrityInfo being assigned before
 * Start runs.
 */
using System;
using FluxCore;
using com.calnero.localization;
using com.calnero.requirements;
using UI.Ribbon;
using UnityEngine;

public class CelebrityButtonUI : ConditionalButtonUI, ILevelSubscriber, IScoreSubscriber, ISubscriber
{
	public Celebrity celebrityInfo;
	public UISprite celebrityPicture;
	public UISprite DailyRewardIcon;
	public UILabel nameLabel;
	public GameObject relationIcons;
	public UISprite[] relationIconSprites;
	public LocalizedLabelUI relationLevelTitle;

	public ScrollableRewardLoader rewardLoader;
	public CelebrityRequirementLoader requirementLoader;

	/// <summary>
	/// When all requirements pass, shows the unlock popup (UnlockImage, or Thumbnail if it is
	/// null), records the unlock, and switches to state 0; otherwise it only shows a three-second
	/// localized tween.
	/// </summary>
	public void UnlockCelebrity()
	{
		if (celebrityInfo.Requirements.CheckRequirements())
		{
			UnlockedPopUp.Create(celebrityInfo.Name, "ui.popup.celebrity.unlocked.description", celebrityInfo.UnlockImage != null ? celebrityInfo.UnlockImage : celebrityInfo.Thumbnail, null);
			ManagerBase<CustomEvlevoManager>.Instance.UnlockCelebrity(celebrityInfo.Id);
			ChangeState(0);
		}
		else
		{
			TweenHelper.CreateTween()
				.SetDuration(3)
				.SetLocalizationKey("ui.tween.celebrity.unlock");
		}
	}

	/// <summary>
	/// Shows the loading panel and closes any enclosing popup before starting the visit; the visit
	/// uses the platform-specific PlayerId.
	/// </summary>
	public void VisitCelebrity()
	{
		LoadingProgressPanelUI.CreateLoadingProgress("ui.popup.loadingprogress.visitfriend", 15);
		var popUp = gameObject.GetComponentInParent<PopUpBase>();
		if (popUp != null)
		{
			popUp.DestroyPopup();
		}
		ManagerBase<VisitManager>.Instance.VisitFriend(celebrityInfo.PlayerId);
	}

	/// <summary>
	/// Re-reads the visit-reward availability and unlocked status each time, so it can be called
	/// again whenever level or score changes.
	/// </summary>
	private void RefreshCelebrityInfo()
	{
		if (DailyRewardIcon != null)
			DailyRewardIcon.gameObject.SetActive(ManagerBase<VisitManager>.Instance.IsVisitRewardAvailableForFriend(celebrityInfo.PlayerId));
		if (nameLabel != null)
			nameLabel.text = LocalizationManager.Instance.GetLocalizedString(celebrityInfo.Name);
		if (ManagerBase<CustomEvlevoManager>.Instance.activeCelebrityCollection.IsUnlocked(celebrityInfo.Id))
		{
			ChangeState(0);
		}
		else
		{
			ChangeState(1);
		}

		RefreshRelationInfo();
	}

	/// <summary>
	/// Acquaintance hides the icon row, but the title and colour below are still set. For other
	/// types, icons with index below Level are white and the rest grey; with three sprites and
	/// Level 2, icons 0 and 1 are white and icon 2 is grey.
	/// </summary>
	private void RefreshRelationInfo()
	{
		var relation = ManagerBase<VisitManager>.Instance.GetCurrentRelationLevel(celebrityInfo.PlayerId);
		if (relation == null || relationIcons == null)
		{
			return;
		}
		if (relation.Type == RelationType.Acquiantance)
		{
			relationIcons.SetActive(false);
		}
		else
		{
			relationIcons.SetActive(true);
			for (int i = 0; i < relationIconSprites.Length; i++)
			{
				relationIconSprites[i].spriteName = relation.Type.GetIcon().SpriteName;
				if (i < relation.Level)
				{
					relationIconSprites[i].color = new Color(1, 1, 1);
				}
				else
				{
					relationIconSprites[i].color = new Color(0.5f, 0.5f, 0.5f);
				}
			}
		}

		relationLevelTitle.SetLocalizationTextKey(relation.Title);
		relationLevelTitle.SetColor(relation.Type.GetTypeColor());
	}

	private void Start()
	{
		Init();
		// Fallback groups are added in the order Normal then Locked, which matches the 0 =
		// unlocked, 1 = locked indices used by ChangeState.
		if (conditionalGroups == null || conditionalGroups.Count == 0)
		{
			conditionalGroups.Add(FindChildWithName("Normal") ?? NGUITools.AddChild(gameObject));
			conditionalGroups.Add(FindChildWithName("Locked") ?? NGUITools.AddChild(gameObject));
		}
		if (rewardLoader == null)
		{
			rewardLoader = gameObject.GetComponentInChildren<ScrollableRewardLoader>();
		}
		if (rewardLoader != null)
			rewardLoader.rewardList = celebrityInfo.DailyRewards;
		if (requirementLoader == null)
		{
			requirementLoader = gameObject.GetComponentInChildren<CelebrityRequirementLoader>();
		}
		SetCelebrityPicture();
		RefreshRequirements();
		RefreshCelebrityInfo();
	}

	/// <summary>
	/// The atlas is released only while AtlasManager is still active, because during teardown the
	/// manager may already be gone.
	/// </summary>
	protected override void OnDestroy()
	{
		if (ManagerBase<AtlasManager>.IsManagerActive() && celebrityPicture != null)
		{
			ManagerBase<AtlasManager>.Instance.ReleaseAtlas(celebrityPicture);
		}	
		base.OnDestroy();
	}

	private void SetCelebrityPicture()
    {
		if (celebrityInfo.Thumbnail != null && celebrityPicture != null)
		{
			ManagerBase<AtlasManager>.Instance.SetSprite(celebrityPicture, celebrityInfo.Thumbnail, () => { });
		}
	}

	/// <summary>
	/// Each registration checks that its manager is active, and CancelSubscription mirrors it.
	/// </summary>
	public void Subscribe()
	{
		if (ManagerBase<LevelManager>.IsManagerActive())
		{
			ManagerBase<LevelManager>.Instance.AddDelegate(this);
		}
		if (ManagerBase<ScoreManager>.IsManagerActive())
		{
			ManagerBase<ScoreManager>.Instance.AddDelegate(this);
		}
	}

	public void CancelSubscription()
	{
		if (ManagerBase<LevelManager>.IsManagerActive())
		{
			ManagerBase<LevelManager>.Instance.RemoveDelegate(this);
		}
		if (ManagerBase<ScoreManager>.IsManagerActive())
		{
			ManagerBase<ScoreManager>.Instance.RemoveDelegate(this);
		}
	}

	/// <summary>
	/// Only changes to the "Level" preference trigger a refresh; other preference names are
	/// ignored.
	/// </summary>
	public void LevelRefreshed(string prefName, int oldValue, int newValue)
	{
		if (prefName == "Level")
		{
			RefreshCelebrityInfo();
		}
	}

	/// <summary>
	/// Only HomeValue scores trigger a refresh; null and other score types are ignored.
	/// </summary>
	public void ScoreRefreshed(ScoreBase score)
	{
		if (score != null && score.Type == ScoreType.HomeValue)
		{
			RefreshCelebrityInfo();
		}
	}

	private void RefreshRequirements()
	{
		if (celebrityInfo == null || requirementLoader == null)
		{
			return;
		}
		requirementLoader.requirementList = celebrityInfo.Requirements;
	}
}
