/*
 * Checks that the skill whose id is SubType has reached the level in Value, and derives a reward
 * thumbnail from that skill's own icon name.
 */
using com.calnero.requirements;

public class RequirementSkill : RequirementBase {
	public override bool CheckRequirement (Requirement requirement) {
		ActiveSkill skill = ManagerBase<SkillManager>.Instance.GetSkillDetails (requirement.SubType);
		return skill != null ? skill.CurrentLevel >= requirement.Value : false;
	}

	public override string ConvertString (Requirement requirement) {
		return "ui.requirement.skill";
	}
	
	public override com.calnero.xml.SpritePath GetThumbnail (Requirement requirement) {
		com.calnero.xml.SpritePath thumbnail = new com.calnero.xml.SpritePath ();
		thumbnail.AtlasName = "DropThumbnails";
		
		string baseName = ManagerBase<SkillManager>.Instance.GetSkillDetails (requirement.SubType).SkillInfo.Thumbnail.SpriteName;
		// Strips skill_icon_ from the icon's sprite name and prefixes reward_skill_, so an icon
		// named skill_icon_x becomes reward_skill_x in the DropThumbnails atlas.
		thumbnail.SpriteName = "reward_skill_" + baseName.Replace ("skill_icon_", string.Empty);

		return thumbnail;
	}
	
	public override bool SameRequirement (Requirement requirement, Requirement refRequirement) {
		return requirement.SubType == refRequirement.SubType && requirement.Value == refRequirement.Value;
	}
}
