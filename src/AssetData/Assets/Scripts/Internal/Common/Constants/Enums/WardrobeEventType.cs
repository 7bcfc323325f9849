/// <summary>
/// Wardrobe events: an item bought, selected or deselected, or a multicolor item selected.
/// </summary>
public enum WardrobeEventType
{
    CustomizableItemBought,
    CustomizableItemSelected,
    CustomizableItemDeselected,
    MultiColorItemSelected,
}
