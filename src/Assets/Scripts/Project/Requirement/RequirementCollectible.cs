/*
 * Tests, spends and pictures a requirement on a collectible item the player holds, reading and
 * changing the quantity kept by the collectible item manager for the item whose id is SubType.
 */
using com.calnero.requirements;

public class RequirementCollectible : RequirementBase {
	public override bool CheckRequirement (Requirement requirement) {
		return ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity (requirement.SubType) >= requirement.Value;
	}
	
	public override void ConsumeRequirement (Requirement requirement) {
		ManagerBase<CollectibleItemManager>.Instance.SubtractPlayerItemQuantityBy (requirement.SubType, requirement.Value, 0);
	}

	public override com.calnero.xml.SpritePath GetThumbnail (Requirement requirement) {
		com.calnero.xml.SpritePath thumbnail = new com.calnero.xml.SpritePath ();
		thumbnail.AtlasName = "DropThumbnails";
		
		CollectibleItem collectible = ManagerBase<CollectibleItemManager>.Instance.GetItem (requirement.SubType);
		// If no item matches SubType, the thumbnail keeps the DropThumbnails atlas but has no
		// sprite name set.
		if (collectible != null) {
			thumbnail = collectible.ItemInfo.Thumbnail;
		}
		
		return thumbnail;
	}
	
	public override bool SameRequirement (Requirement requirement, Requirement refRequirement) {
		return requirement.SubType == refRequirement.SubType;
	}
}
