/*
 * Adds to, removes from, or zeroes the player's coin balance through the inventory manager.
 */
using UnityEngine;

public sealed class CoinCheat : CheatEntityBase
{
    public CoinCheat() : base("Coin")
    {
    }

    protected override void BuildCheatActions()
    {
        cheatActions["Add"] = new CheatAction((v) =>
        {
            int value = int.Parse(v);
            // The sign is dropped, so "-500" adds 500, just as "500" would.
            value = Mathf.Abs(value);
            ManagerBase<InventoryManager>.Instance.IncreaseInventoryItem(CurrencyTypes.Coin, value, 504020, 0);
        }, UIInput.Validation.Integer, "100000");

        cheatActions["Remove"] = new CheatAction((v) =>
        {
            int value = int.Parse(v);
            value = Mathf.Abs(value);
            ManagerBase<InventoryManager>.Instance.DecreaseInventoryItem(CurrencyTypes.Coin, value, 504020, 0);
        }, UIInput.Validation.Integer, "10000");

        cheatActions["Reset"] = new CheatActionWithoutInput(
            (v) =>
            {
                // The current balance is read when the action runs and removed in full, which
                // leaves zero coins.
                ManagerBase<InventoryManager>.Instance.DecreaseInventoryItem(CurrencyTypes.Coin,
                    ManagerBase<InventoryManager>.Instance.Coin, 504020, 0);
            });
    }
}
