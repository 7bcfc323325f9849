/// <summary>
/// Told by the WardrobeManager when the player picks another colour of a multi-colour item.
/// </summary>
public interface IMultiColorSubscriber
{
    void MultiColorItemSelected(CustomizableItem cItem, MultiColorDetail multiColor);
}
