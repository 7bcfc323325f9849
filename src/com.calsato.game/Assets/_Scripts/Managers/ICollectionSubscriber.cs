/// <summary>
/// Told by the CollectibleItemManager when the amount or level of one of the player's collectible items changes.
/// </summary>
public interface ICollectionSubscriber : ISubscriber
{
    void OnPlayerItemChange(int itemId, int oldValue, int newValue);
}
