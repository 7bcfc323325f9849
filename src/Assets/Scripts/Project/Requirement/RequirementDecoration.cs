/*
 * Treats a decoration requirement as met when the house manager counts at least one of the item
 * whose id is SubType, and looks up its thumbnail and display name in the storage manager's
 * decoration collection.
 */
using com.calnero.requirements;

public class RequirementDecoration : RequirementBase {
	public override bool CheckRequirement (Requirement requirement) {
		return ManagerBase<HouseManager>.Instance.GetItemQuantity (requirement.SubType) > 0;
	}

	public override com.calnero.xml.SpritePath GetThumbnail (Requirement requirement) {
		Decoration decoration = ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsById (requirement.SubType);
		// Returns null, not a default sprite, when no decoration matches SubType.
		return decoration != null ? decoration.ItemInfo.Thumbnail : null;
	}
	
	public override bool SameRequirement (Requirement requirement, Requirement refRequirement) {
		return requirement.SubType == refRequirement.SubType;
	}
	
	public override string ConvertString (Requirement requirement) {
		Decoration decoration = ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsById (requirement.SubType);
		return decoration != null ? decoration.ItemInfo.Name : null;
	}
}
