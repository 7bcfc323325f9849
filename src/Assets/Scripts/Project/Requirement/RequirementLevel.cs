/*
 * Compares the player's level with the requirement's Value, returns a fixed localisation key as
 * its text, and treats requirements with equal thresholds as the same.
 */
using com.calnero.requirements;

public class RequirementLevel : RequirementBase {
	public override bool CheckRequirement (Requirement requirement) {
		return ManagerBase<LevelManager>.Instance.Level >= requirement.Value;
	}

	public override string ConvertString (Requirement requirement) {
		return "ui.requirement.level";
	}
	
	public override bool SameRequirement (Requirement requirement, Requirement refRequirement) {
		return requirement.Value == refRequirement.Value;
	}
}
