/*
 * Pairs an item id with a count under short JSON keys. Item looks up the item through
 * CollectibleItemManager on every read.
 */
using Newtonsoft.Json;

public class ItemIdWithQuantity
{
    public ItemIdWithQuantity() { }

    public ItemIdWithQuantity(int itemId, int quantity)
    {
        Quantity = quantity;
        ItemId = itemId;
    }

    [JsonProperty("ii")]
    public int ItemId;

    [JsonProperty("q")]
    public int Quantity;

    [JsonIgnore]
    public CollectibleItem Item
    {
        get { return ManagerBase<CollectibleItemManager>.Instance.GetItem(ItemId); }
    }

    /// <summary>
    /// True only when both the id and the quantity are positive.
    /// </summary>
    public bool CheckXml()
    {
        return ItemId > 0 && Quantity > 0;
    }
}
