/// <summary>
/// Two storage change events: an element was added or removed.
/// </summary>
public enum StorageEventType
{
    StorageElementAdded,
    StorageElementRemoved
}
