using UnityEngine;

/// <summary>
/// The ribbon that collectible items fly to: one per kind of item (its item's GeneralItemType), showing the
/// thumbnail of the item it was made for.
/// </summary>
public class InventoryRibbonUI : RibbonUIBase
{
    public CollectibleItem item;

    private void Start()
    {
        if (item != null && icon != null)
        {
            ManagerBase<AtlasManager>.Instance.SetSprite(icon, item.ItemInfo.Thumbnail);
        }
    }
}
