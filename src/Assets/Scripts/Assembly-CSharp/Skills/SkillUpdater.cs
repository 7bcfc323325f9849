/*
 * Binds a group of optional widgets to one skill type. SetSkillType reads the skill details once,
 * fills the level and progress labels, and attaches self-updating name, title and icon components
 * to their labels and sprite. It then runs SkillRefreshed, which also handles manager
 * notifications: it moves the eased slider, updates level and progress text, and raises
 * SkillInfoChanged.
 */
using System;
using UnityEngine;

public class SkillUpdater : BaseUI, ISkillSubscriber, ISubscriber
{
	[Tooltip("Skill type which will be updated")]
	public SkillType skillType;

	[Tooltip("Skill progress label")]
	public UILabel progressLabel;

	[Tooltip("Skill level label")]
	public UILabel displayLabel;

	[Tooltip("Skill name label")]
	public UILabel nameLabel;

	[Tooltip("Skill title label")]
	public UILabel titleLabel;

	[Tooltip("Skill icon sprite")]
	public UISprite iconSprite;

	[Tooltip("Show skill level only text (only work with default translation)")]
	public bool onlyNumber;

	private LocalizedLabelUI localizedSkillLevel;

	private SliderEase sliderEase;

	public event Action SkillInfoChanged;

	public void SetSkillType(SkillType type)
	{
		skillType = type;
		// The SliderEase is optional. When one is present it is initialised before SkillRefreshed
		// gives it a target.
		sliderEase = GetComponent<SliderEase>();
		ActiveSkill skillDetails = ManagerBase<SkillManager>.Instance.GetSkillDetails(skillType);
		if (sliderEase != null)
		{
			sliderEase.Init();
		}
		if (displayLabel == null)
		{
			// With no level label assigned, the first UILabel found in the children is used.
			displayLabel = base.gameObject.GetComponentInChildren<UILabel>();
		}
		if (displayLabel != null)
		{
			localizedSkillLevel = NGUITools.AddMissingComponent<LocalizedLabelUI>(displayLabel.gameObject);
			// onlyNumber chooses the number-only key. Both keys take the level through the
			// "SkillLevel" replacement.
			localizedSkillLevel.SetLocalizationTextKey(onlyNumber ? "ui.menu.skill.levelonlynumber" : "ui.menu.skill.level", "SkillLevel", skillDetails.CurrentLevel.ToString());
		}
		if (progressLabel != null)
		{
			progressLabel.text = skillDetails.GetExperienceProgressText();
		}
		if (nameLabel != null)
		{
			// Name, title and icon are handed to their own components, which subscribe and refresh
			// themselves, so SkillRefreshed doesn't touch those widgets.
			SkillNameLabel skillNameLabel = NGUITools.AddMissingComponent<SkillNameLabel>(nameLabel.gameObject);
			skillNameLabel.SetSkillType(skillType);
		}
		if (titleLabel != null)
		{
			SkillTitleLabel skillTitleLabel = NGUITools.AddMissingComponent<SkillTitleLabel>(titleLabel.gameObject);
			skillTitleLabel.SetSkillType(skillType);
		}
		if (iconSprite != null)
		{
			SkillIconSprite skillIconSprite = NGUITools.AddMissingComponent<SkillIconSprite>(iconSprite.gameObject);
			skillIconSprite.targetSprite = iconSprite;
			skillIconSprite.SetSkillType(skillType);
		}
		// Runs the shared refresh path so the slider target and the SkillInfoChanged listeners see
		// the initial state.
		SkillRefreshed(skillDetails);
	}

	private void Start()
	{
		Init();
		SetSkillType(skillType);
	}

	public void CancelSubscription()
	{
		if (ManagerBase<SkillManager>.IsManagerActive())
		{
			ManagerBase<SkillManager>.Instance.RemoveDelegate(this);
		}
	}

	public void Subscribe()
	{
		ManagerBase<SkillManager>.Instance.AddDelegate(this);
	}

	public void SkillRefreshed(ActiveSkill skill)
	{
		if (skillType != skill.SkillInfo.Type)
		{
			return;
		}
		if (sliderEase != null)
		{
			sliderEase.SetTarget(skill.GetPercentage());
		}
		if (localizedSkillLevel != null)
		{
			localizedSkillLevel.SetReplacementList("SkillLevel", skill.CurrentLevel.ToString());
		}
		if (progressLabel != null)
		{
			progressLabel.text = skill.GetExperienceProgressText();
		}
		// Raised after every refresh of the matching skill, including the first one from
		// SetSkillType.
		if (this.SkillInfoChanged != null)
		{
			this.SkillInfoChanged();
		}
	}
}
