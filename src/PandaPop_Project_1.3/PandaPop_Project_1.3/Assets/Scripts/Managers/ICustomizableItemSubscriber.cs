/// <summary>
/// Told by the WardrobeManager when a customizable item is bought, selected or deselected.
/// </summary>
public interface ICustomizableItemSubscriber : ISubscriber
{
    void CustomizableItemBought(CustomizableItem cItem);

    void CustomizableItemSelected(CustomizableItem cItem);

    void CustomizableItemDeselected(CustomizableItem cItem, bool onlyRefresh);
}
