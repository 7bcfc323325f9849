/// <summary>
/// Told by the StorageManager when an element enters or leaves the player's storage.
/// </summary>
public interface IStorageSubscriber : ISubscriber
{
    void StorageElementAdded(StorageElement sElement);

    void StorageElementRemoved(StorageElement sElement);
}
