/*
 * Treats a tiled item requirement as met when the house manager counts at least one item whose id
 * is SubType, and looks up its thumbnail and name in the storage manager's tiled item collection.
 */
using com.calnero.requirements;

public class RequirementTiledItem : RequirementBase {
	public override bool CheckRequirement (Requirement requirement) {
		return ManagerBase<HouseManager>.Instance.GetItemQuantity (requirement.SubType) > 0;
	}

	public override com.calnero.xml.SpritePath GetThumbnail (Requirement requirement) {
		TiledItem tiledItem = ManagerBase<StorageManager>.Instance.tiledItemCollection.GetTiledItemById (requirement.SubType);
		return tiledItem != null ? tiledItem.ItemInfo.Thumbnail : null;
	}
	
	public override bool SameRequirement (Requirement requirement, Requirement refRequirement) {
		return requirement.SubType == refRequirement.SubType;
	}
	
	public override string ConvertString (Requirement requirement) {
		TiledItem tiledItem = ManagerBase<StorageManager>.Instance.tiledItemCollection.GetTiledItemById (requirement.SubType);
		// Gives null when no tiled item matches SubType, as GetThumbnail does.
		return tiledItem != null ? tiledItem.ItemInfo.Name : null;
	}
}
