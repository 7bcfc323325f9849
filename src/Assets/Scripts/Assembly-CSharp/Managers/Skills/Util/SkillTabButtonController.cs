/*
 * Fills lists of icon sprites, level labels and name labels from one ActiveSkill. SetDisplaySkill
 * stores the skill and refreshes all three groups, and each refresh leaves its widgets unchanged
 * while the skill is null. The atlas used by the icons is released when the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillTabButtonController : MonoBehaviour
{
	[SerializeField]
	private List<UISprite> skillIcons = new List<UISprite>();

	[SerializeField]
	private List<UILabel> skillLevels = new List<UILabel>();

	[SerializeField]
	private List<LocalizedLabelUI> skillNames = new List<LocalizedLabelUI>();

	public ActiveSkill ToDisplaySkill
	{
		get;
		private set;
	}

	/// <summary>
	/// Returns this so a caller can chain further calls after picking the skill.
	/// </summary>
	public SkillTabButtonController SetDisplaySkill(ActiveSkill toDisplaySkill)
	{
		ToDisplaySkill = toDisplaySkill;
		RefreshSkilIcons();
		RefreshSkillNames();
		RefreshSkillLevels();
		return this;
	}

	protected void OnDestroy()
	{
		ManagerBase<AtlasManager>.Instance.ReleaseAtlas(skillIcons);
	}

	private void RefreshSkilIcons()
	{
		if (ToDisplaySkill != null)
		{
			// One SetSprites call sets every sprite in the list to the skill's thumbnail.
			ManagerBase<AtlasManager>.Instance.SetSprites(skillIcons, ToDisplaySkill.SkillInfo.Thumbnail);
		}
	}

	private void RefreshSkillLevels()
	{
		if (ToDisplaySkill == null)
		{
			return;
		}
		foreach (UILabel skillLevel in skillLevels)
		{
			skillLevel.text = ToDisplaySkill.CurrentLevel.ToString();
		}
	}

	private void RefreshSkillNames()
	{
		if (ToDisplaySkill == null)
		{
			return;
		}
		foreach (LocalizedLabelUI skillName in skillNames)
		{
			skillName.SetLocalizationTextKey(ToDisplaySkill.SkillInfo.Name);
		}
	}
}
