using com.calnero.requirements;

/// <summary>
/// A price asked to unlock something (a room): Value of the currency SubType. The requirement only checks that the
/// player can pay it; whoever unlocks the thing takes the price.
/// </summary>
public class RequirementPriceCost : RequirementBase {
	public override bool CheckRequirement (Requirement requirement) {
		return ManagerBase<InventoryManager>.Instance.CheckCurrency ((CurrencyTypes)requirement.SubType, requirement.Value);
	}

	public override com.calnero.xml.SpritePath GetThumbnail (Requirement requirement) {
		return ((CurrencyTypes)requirement.SubType).GetSprite ();
	}

	public override bool SameRequirement (Requirement requirement, Requirement refRequirement) {
		return requirement.SubType == refRequirement.SubType && requirement.Value == refRequirement.Value;
	}
}
