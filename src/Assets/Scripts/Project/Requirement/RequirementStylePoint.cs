/*
 * Checks the player's style points against Value and builds a DropThumbnails sprite named from the
 * requirement type.
 */
using com.calnero.requirements;

public class RequirementStylePoint : RequirementBase {
	public override bool CheckRequirement (Requirement requirement) {
		return ManagerBase<ScoreManager>.Instance.GetStylePoint () >= requirement.Value;
	}

	public override com.calnero.xml.SpritePath GetThumbnail (Requirement requirement) {
		com.calnero.xml.SpritePath thumbnail = new com.calnero.xml.SpritePath ();
		thumbnail.AtlasName = "DropThumbnails";
		thumbnail.SpriteName = "reward_" + requirement.Type.ToString ().ToLowerInvariant ();
		return thumbnail;
	}
	
	public override bool SameRequirement (Requirement requirement, Requirement refRequirement) {
		// Style point requirements match when their thresholds are equal, whatever their other
		// fields hold.
		return requirement.Value == refRequirement.Value;
	}
}
