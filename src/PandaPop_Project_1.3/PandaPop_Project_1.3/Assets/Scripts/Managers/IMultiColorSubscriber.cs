/// <summary>
/// Told by the WardrobeManager when the player picks another colour of a multi-colour item.
/// </summary>
public interface IMultiColorSubscriber : ISubscriber
{
    void MultiColorItemSelected(CustomizableItem cItem, MultiColorDetail multiColor);
}
