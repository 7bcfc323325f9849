using com.calnero.requirements;

public class RequirementTiledItem : RequirementBase {
	public override bool CheckRequirement (Requirement requirement) {
		return ManagerBase<HouseManager>.Instance.GetItemQuantity (requirement.SubType) > 0;
	}

	public override com.calnero.xml.SpritePath GetThumbnail (Requirement requirement) {
		TiledItem back = ManagerBase<StorageManager>.Instance.tiledItemCollection.GetTiledItemById (requirement.SubType);
		return back != null ? back.ItemInfo.Thumbnail : null;
	}
	
	public override bool SameRequirement (Requirement requirement, Requirement refRequirement) {
		return requirement.SubType == refRequirement.SubType;
	}
	
	public override string ConvertString (Requirement requirement) {
		TiledItem back = ManagerBase<StorageManager>.Instance.tiledItemCollection.GetTiledItemById (requirement.SubType);
		return back != null ? back.ItemInfo.Name : null;
	}
}
