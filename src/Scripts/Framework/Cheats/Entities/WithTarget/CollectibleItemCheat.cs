/*
 * Creates one cheat per collectible item known to the item manager. Each cheat can add to, remove
 * from, or clear the player's quantity of its item, found by the item's id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class CollectibleItemCheat : CheatWithTarget<CollectibleItem>
{
    /// <summary>
    /// The null check keeps a null item from throwing here; such a cheat gets an empty name.
    /// </summary>
    public CollectibleItemCheat(CollectibleItem collectibleItem) : base(collectibleItem, collectibleItem == null ? string.Empty : collectibleItem.ItemInfo.Name)
    {
    }

    public static List<CheatEntityBase> CreateItemCheatList()
    {
        // Aggregate collects one cheat per item, in the order GetAllItems returns them. Cast then
        // turns the result into a list of the base cheat type.
        return
            ManagerBase<CollectibleItemManager>.Instance.GetAllItems()
                .Aggregate(
                    new List<CollectibleItemCheat>(),
                    (accumulated, next) =>
                    {
                        accumulated.Add(new CollectibleItemCheat(next));
                        return accumulated;
                    }).Cast<CheatEntityBase>().ToList();
    }

    protected override void BuildCheatActions()
    {
        cheatActions["Add"] = new CheatAction((v) =>
        {
            int value = int.Parse(v);
            value = Mathf.Abs(value);
            ManagerBase<CollectibleItemManager>.Instance.AddPlayerItemQuantityBy(targetObject.ItemInfo.Id, value,
                504020, 0, true);
        }, UIInput.Validation.Integer, "1");

        cheatActions["Remove"] = new CheatAction((v) =>
        {
            int value = int.Parse(v);
            value = Mathf.Abs(value);
            // The amount is capped at what the player holds: with 3 owned and "5" entered, 3 are
            // subtracted.
            if (value > ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(targetObject.ItemInfo.Id))
                value = ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(targetObject.ItemInfo.Id);
            ManagerBase<CollectibleItemManager>.Instance.SubtractPlayerItemQuantityBy(targetObject.ItemInfo.Id, value,
                504020, 0);
        }, UIInput.Validation.Integer, "1");

        cheatActions["Reset"] = new CheatActionWithoutInput(
            (v) =>
            {
                // Subtracts the whole current quantity, so the player ends with none of this item.
                ManagerBase<CollectibleItemManager>.Instance.SubtractPlayerItemQuantityBy(targetObject.ItemInfo.Id,
                    ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(targetObject.ItemInfo.Id), 504020,
                    0);
            });
    }
}
