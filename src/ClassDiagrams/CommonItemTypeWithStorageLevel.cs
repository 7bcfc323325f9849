/// <summary>
/// Pairs an item type id with a storage level; both default to -1 when unset.
/// </summary>
public class ItemTypeWithStorageLevel
{
    public ItemTypeWithStorageLevel() { }

    public ItemTypeWithStorageLevel(int itemTypeId, int level)
    {
        this.itemTypeId = itemTypeId;
        this.level = level;
    }

    public int itemTypeId = -1;
    public int level = -1;
}
