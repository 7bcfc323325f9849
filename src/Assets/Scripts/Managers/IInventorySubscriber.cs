/// <summary>
/// A screen told by the InventoryManager when the player's balance of a currency changes.
/// </summary>
public interface IInventorySubscriber : ISubscriber
{
    void InventoryRefreshed(CurrencyTypes currencyType, int oldValue, int newValue);
}
