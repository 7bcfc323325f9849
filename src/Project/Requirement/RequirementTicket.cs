/*
 * Describes a ticket requirement that is always met, shows as Ticket followed by its Value, and
 * matches any other requirement of the same Type.
 */
using com.calnero.requirements;

public class RequirementTicket : RequirementBase {
	public override bool CheckRequirement (Requirement requirement) {
		return true;
	}

	public override string ConvertString (Requirement requirement) {
		return "Ticket " + requirement.Value.ToString ();
	}

	public override bool SameRequirement (Requirement requirement, Requirement refRequirement) {
		return requirement.Type == refRequirement.Type;
	}
}
