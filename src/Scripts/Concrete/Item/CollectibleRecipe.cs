/*
 * A crafting recipe: required item ids with counts, plus the id of the item it makes. Shortfalls
 * come from comparing the requirements with the player's stock, and each shortfall costs the
 * item's price times the missing count in gems. craft removes the ingredients, grants one produced
 * item, reports the craft to the task tracer and charges gems for any shortfall.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using FluxCore;
using com.calnero.tracer;

public class CollectibleRecipe
{
    [XmlArray("RequiredCollectibleItemIdWithQuantities")]
    [XmlArrayItem("RequiredCollectibleItemIdWithQuantity")]
    public List<ItemIdWithQuantity> requiredCollectibleItemIdWithQuantities = new List<ItemIdWithQuantity>();

    [XmlElement("ProducedCollectibleId")]
    public int producedBoosterId = -1;

    [JsonIgnore]
    [XmlIgnore]
    public CollectibleItem ProducedCollectible
    {
        get
        {
            return ManagerBase<CollectibleItemManager>.Instance.GetItem(producedBoosterId);
        }
    }

    public bool canBeProduced()
    {
        foreach (var requiredCollectibleItemIdWithQuantity in requiredCollectibleItemIdWithQuantities)
        {
            if (ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(requiredCollectibleItemIdWithQuantity.ItemId) < requiredCollectibleItemIdWithQuantity.Quantity)
                return false;
        }

        return true;
    }

    public List<ItemIdWithQuantity> getMissingCollectibleItems()
    {
        var ret = new List<ItemIdWithQuantity>(); ;
        foreach (var requiredCollectibleItemWithQuantity in requiredCollectibleItemIdWithQuantities)
        {
            ret.Add(new ItemIdWithQuantity(requiredCollectibleItemWithQuantity.ItemId, requiredCollectibleItemWithQuantity.Quantity - ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(requiredCollectibleItemWithQuantity.ItemId)));
        }

        // Items the player has enough of give zero or negative counts and are dropped. For
        // example, needing 3 and holding 5 gives -2, which is removed.
        return ret.Where(aMissingItemWithQuantiy => aMissingItemWithQuantiy.Quantity > 0).ToList();
    }

    public int getGemCraftPrice()
    {
        var gemCountForCraft = 0;
        foreach (var missingCollectibleItemWithQuantity in getMissingCollectibleItems())
        {
            // For example, 2 missing units of an item priced 5 add 10 gems.
            gemCountForCraft += missingCollectibleItemWithQuantity.Item.ItemInfo.Price.Amount * missingCollectibleItemWithQuantity.Quantity;
        }

        return gemCountForCraft;
    }

    public void craft()
    {
        // The price is computed before the ingredients are subtracted, because subtracting changes
        // the stock the shortfall is based on.
        var gemPrice = getGemCraftPrice();
        // The log id depends on whether gems are owed. It is passed to every subtraction, to the
        // grant and to the final action log.
        var logId = gemPrice > 0 ? 2403020 : 2403010;

        foreach (var requiredCollectibleItemIdWithQuantity in requiredCollectibleItemIdWithQuantities)
        {
            ManagerBase<CollectibleItemManager>.Instance.SubtractPlayerItemQuantityBy(requiredCollectibleItemIdWithQuantity.Item, requiredCollectibleItemIdWithQuantity.Quantity, logId, producedBoosterId);
        }

        ManagerBase<CollectibleItemManager>.Instance.AddPlayerItemQuantityBy(producedBoosterId, 1, logId, producedBoosterId, true);
        SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.CRAFT_ITEM, new string[] { "PotionName", ManagerBase<CollectibleItemManager>.Instance.GetItem(producedBoosterId).ItemInfo.Name });

        if (gemPrice > 0)
        {
            ManagerBase<InventoryManager>.Instance.DecreaseInventoryItem(CurrencyTypes.Gem, gemPrice, 2403020, producedBoosterId);
        }

        LogManager.Instance.logAction(logId, producedBoosterId);
    }

    [XmlRoot("CollectibleRecipeCollection")]
    public class Collection
    {
        [XmlArray("CollectibleRecipes")]
        [XmlArrayItem("CollectibleRecipe")]
        public List<CollectibleRecipe> collectibleRecipesList = new List<CollectibleRecipe>();

        public List<CollectibleRecipe> getRecipesByType(CollectibleItemType collectibleItemType)
        {
            // Matches each recipe's produced item Type against the category Id.
            return collectibleRecipesList.Where(recipe => recipe.ProducedCollectible.Type == collectibleItemType.Id).ToList();
        }
    }
}
