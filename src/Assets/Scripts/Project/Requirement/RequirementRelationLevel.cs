/*
 * Checks whether the relation with the visit manager's active friend reaches the relation level
 * whose id is SubType; two requirements match only when Type, SubType and Value all agree.
 */
using com.calnero.requirements;

public class RequirementRelationLevel : RequirementBase {
	public override bool CheckRequirement (Requirement requirement) {
		bool check = false;
		
		RelationLevel currentRelation = ManagerBase<VisitManager>.Instance.GetCurrentRelationLevel (ManagerBase<VisitManager>.Instance.activeFriendId);
		RelationLevel requiredRelation = ManagerBase<VisitManager>.Instance.GetRelationLevelById (requirement.SubType);
		
		if (currentRelation != null && requiredRelation != null) {
			// Types must match and the current Level must reach the required one, so current 3
			// against required 2 passes; a missing level leaves the result false.
			check = (currentRelation.Type == requiredRelation.Type) && currentRelation.Level >= requiredRelation.Level;
		}

		return check;
	}

	public override bool SameRequirement (Requirement requirement, Requirement refRequirement) {
		return requirement.Type == refRequirement.Type
							&& requirement.SubType == refRequirement.SubType
							&& requirement.Value == refRequirement.Value;
	}
}
