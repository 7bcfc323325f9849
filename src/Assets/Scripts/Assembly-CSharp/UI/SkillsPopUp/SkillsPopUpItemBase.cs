/*
 * Base for entries in the skills pop-up that show a thumbnail, a name and a skill requirement,
 * with a locked or an unlocked state. ResetInformation draws the requirement text and icon, sets
 * the thumbnail and picks the state from IsLocked. Entries sort by required level through
 * CompareTo. SetRequirement has to run before ResetInformation, because the label, icon and
 * comparison all read SkillRequirement.
 */
using System;
using UnityEngine;

public abstract class SkillsPopUpItemBase : ConditionalButtonUI, IPoolable, IComparable
{
	public enum State
	{
		Locked,
		Unlocked
	}

	[SerializeField]
	protected UISprite thumbnail;

	[SerializeField]
	protected LocalizedLabelUI itemNameLabel;

	[SerializeField]
	protected LocalizedLabelUI RequirementLabel;

	[SerializeField]
	protected UISprite RequirementIcon;

	protected com.calnero.requirements.Requirement SkillRequirement;

	public virtual string RequirementTranslationKey => "ui.popup.skills.item.requiredlevel.label";

	/// <summary>
	/// Alternating key/value pairs for the localized requirement text. This one replaces
	/// "requiredlevel" with the requirement's value.
	/// </summary>
	public virtual string[] RequirementTranslationReplacementDict => new string[2]
	{
		"requiredlevel",
		SkillRequirement.Value.ToString()
	};

	public int CompareTo(object obj)
	{
		if (obj == null)
		{
			// null sorts before any item, so this item compares as greater.
			return 1;
		}
		SkillsPopUpItemBase skillsPopUpItemBase = obj as SkillsPopUpItemBase;
		if (skillsPopUpItemBase == null)
		{
			throw new ArgumentException("Object is not a SkillsPopUpItemBase");
		}
		// Orders items by required value, so an item needing 3 comes before one needing 5.
		return SkillRequirement.Value.CompareTo(skillsPopUpItemBase.SkillRequirement.Value);
	}

	public abstract bool IsLocked();

	public virtual void Refresh()
	{
		// State values double as indices into conditionalGroups: Locked is 0 and Unlocked is 1.
		SetState(IsLocked() ? State.Locked : State.Unlocked);
	}

	public void SetState(State state)
	{
		ChangeState((int)state);
	}

	protected void Start()
	{
		Init();
		RegisterButtonEvents();
	}

	protected void SetRequirement(com.calnero.requirements.Requirement requirement)
	{
		SkillRequirement = requirement;
	}

	private void RegisterButtonEvents()
	{
		// Each state's group may start inactive, so inactive children are searched too. A group
		// without a button gets no handler.
		UIButton lockedButton = conditionalGroups[(int)State.Locked].GetComponentInChildren<UIButton>(includeInactive: true);
		UIButton unlockedButton = conditionalGroups[(int)State.Unlocked].GetComponentInChildren<UIButton>(includeInactive: true);
		if (lockedButton != null)
		{
			lockedButton.onClick.Add(new EventDelegate(OnLockedStateClick));
		}
		if (unlockedButton != null)
		{
			unlockedButton.onClick.Add(new EventDelegate(OnUnlockedStateClick));
		}
	}

	public abstract void OnLockedStateClick();

	public abstract void OnUnlockedStateClick();

	private void SetRequirementLabel()
	{
		if (RequirementLabel != null)
			RequirementLabel.SetLocalizationTextKey(RequirementTranslationKey, RequirementTranslationReplacementDict);
		if (RequirementIcon != null)
		{
			// The icon is the thumbnail of the skill named by the requirement's SubType.
			ManagerBase<AtlasManager>.Instance.SetSprite(RequirementIcon, ManagerBase<SkillManager>.Instance.GetSkillDetails(SkillRequirement.SubType).SkillInfo.Thumbnail);
		}
	}

	protected abstract void SetThumbnail();

	public virtual void PrepareForPool()
	{
		// Releases the icon's atlas before the item returns to the pool, but only while the atlas
		// manager is still running.
		if (ManagerBase<AtlasManager>.IsManagerActive() && !(RequirementIcon == null))
		{
			ManagerBase<AtlasManager>.Instance.ReleaseAtlas(RequirementIcon);
		}
	}

	public virtual void ResetInformation()
	{
		// An empty group list gets two placeholder button groups, so indices 0 and 1 exist for
		// SetState and the button lookups.
		if (conditionalGroups.Count == 0)
		{
			conditionalGroups.Add(NGUITools.AddChild(gameObject).AddComponent<UIButton>().gameObject);
			conditionalGroups.Add(NGUITools.AddChild(gameObject).AddComponent<UIButton>().gameObject);
		}
		SetRequirementLabel();
		SetThumbnail();
		Refresh();
	}
}
