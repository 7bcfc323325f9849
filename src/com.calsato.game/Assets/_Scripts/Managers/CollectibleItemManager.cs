using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.Linq;
using FluxCore;
using FluxCore.DataGenerator;
using com.calnero.tracer;

using com.calnero.xml;

/// <summary>
/// Holds the item and item-type catalogs loaded from XML, plus the quantities the player owns.
/// Every quantity change goes through SetPlayerItemQuantityTo, which logs it, notifies subscribers
/// and saves.
/// </summary>
public class CollectibleItemManager : ManagerBase<CollectibleItemManager>
{
	#region Variables
	/// <summary>
	/// Arguments are the item id, the quantity before the change and the quantity after it.
	/// </summary>
	private delegate void PlayerItemChange(int itemId, int oldValue, int newValue);

    private CollectibleItemCollection collectibleItemCollection;
    private CollectibleRecipe.Collection recipeCollection;
    private readonly Dictionary<int, CollectibleItemType> itemTypes = new Dictionary<int, CollectibleItemType>(); // specific item types. (NOT ALL OF THEM!)
	private readonly Dictionary<int, int> playerItems = new Dictionary<int, int>(); // consist of items added to player's storage that are bought or gained with reward.
																					// unlocked items from start of level are unlocked only for that level
	#endregion

	#region Delegate Methods
	private event PlayerItemChange OnPlayerItemChange;

    /// <summary>
    /// Only subscribers that implement ICollectionSubscriber are attached, and others are ignored
    /// without a message. Adding the same subscriber twice delivers each change twice.
    /// </summary>
    public void AddDelegate(ISubscriber subscriber)
    {
        ICollectionSubscriber iSubscriber = subscriber as ICollectionSubscriber;
        if (iSubscriber != null)
            OnPlayerItemChange += iSubscriber.OnPlayerItemChange;
    }

    /// <summary>
    /// Removes one registration, so a subscriber added twice must be removed twice.
    /// </summary>
    public void RemoveDelegate(ISubscriber subscriber)
    {
        ICollectionSubscriber iSubscriber = subscriber as ICollectionSubscriber;
        if (iSubscriber != null)
            OnPlayerItemChange -= iSubscriber.OnPlayerItemChange;
    }

    /// <summary>
    /// Save runs after every change, whether or not anyone is subscribed.
    /// </summary>
    private void NotifyDelegates(int typeId, int oldLevel, int newLevel)
    {
        if (OnPlayerItemChange != null)
            OnPlayerItemChange(typeId, oldLevel, newLevel);
        Save();
    }

	private void Start()
	{
		Init();
	}
	#endregion

	#region Level Generation Actions

	/// <summary>
	/// addsPlayerItemQuantityBy increments item quantity the given value.
	/// </summary>
	/// <param name="itemId"> aimed item's id.</param>
	/// <param name="addValue"> incrementing value.</param>
    public void AddPlayerItemQuantityBy(int itemId, int addValue, int reasonId, int reasonItemId = 0, bool makeStorageChecks = true)
    {
        // An unknown id is logged and ignored, and storage is left untouched.
        if (!DoesItemExists(itemId))
        {
            LogManager.Instance.logError(FluxUtils.stringArrayToString(new object[]{ itemId, " : Does not exists in game" }), LogPriority.Medium, "CollectibleItemManager", "addPlayerItemQuantityBy");
            return;
        }

        // Only positive additions feed the collect-drop task. Zero or negative values still reach
        // the quantity update below.
        if (addValue > 0)
        {
            CollectibleItem addedItem = GetItem(itemId);

            TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.CollectDrop, new string[] { "DropName", addedItem.ItemInfo.Name, "Target", addValue.ToString() });
        }

        // With checks on, the total is capped at the stack limit, and nothing happens once the
        // limit is reached. Example: 8 owned, limit 10, add 5 gives 10. With checks off, the raw
        // sum is stored.
        if (makeStorageChecks)
        {
            CollectibleItem itemToAdd = GetItem(itemId);
            int currentQuantity = GetPlayerItemQuantity(itemId);
            int stackLimit = itemToAdd.ItemInfo.GetStackLimit();
            // if already exceeded, return since there is no place for item
            if (currentQuantity >= stackLimit)
                return;

            int newQuantity = Mathf.Min(currentQuantity + addValue, stackLimit);
            // if not exceeded stack limit set that value
            SetPlayerItemQuantityTo(itemId, newQuantity, reasonId, reasonItemId);
        }
        else
        {
            // A negative sum is stored as 0 by SetPlayerItemQuantityTo.
            SetPlayerItemQuantityTo(itemId, GetPlayerItemQuantity(itemId) + addValue, reasonId, reasonItemId);
        }
    }

    /// <summary>
    /// All checks run first, and each failure logs and returns without any change. Only then are
    /// the items added and the currency taken.
    /// </summary>
    public void BuyItem(CollectibleItem anItem, int quantity, int reasonId, int reasonItemId = 0)
    {
        if (anItem == null)
        {
            LogManager.Instance.logError("CollectibleItem cannot be null", LogPriority.Medium, "CollectibleItemManager", "buyItem");
            return;
        }

        if (!DoesItemExists(anItem))
        {
            LogManager.Instance.logError("Can't BUY item if it doesn't exists in game", LogPriority.Medium, "CollectibleItemManager", "buyItem");
            return;
        }

        if (!DoesItemTypeExists(anItem.Type))
        {
            LogManager.Instance.logError("Can't BUY item if it's ITEM TYPE doesn't exists in game", LogPriority.Medium, "CollectibleItemManager", "buyItem");
            return;
        }

        if (!GetItemType(anItem.Type).Buyable)
        {
            LogManager.Instance.logError(FluxUtils.stringArrayToString(new string[] { "This ITEM TYPE is not buyable: ", GetItemType(anItem.Type).Name }), LogPriority.Medium, "CollectibleItemManager", "buyItem");
            return;
        }

        // Storage is checked only for items with a stack limit, and the whole quantity must fit.
        // Example: 9 owned, limit 10, buying 2 is refused rather than capped.
        if (anItem.ItemInfo.HasStackLimit() && GetPlayerItemQuantity(anItem) + quantity > anItem.ItemInfo.GetStackLimit())
        {
            LogManager.Instance.logError("Can't buy item if you don't have enough storage", LogPriority.Medium, "CollectibleItemManager", "buyItem");
            return;
        }

        // The total cost is the unit price times quantity. Example: 3 items at 20 cost 60.
        if (!InventoryManager.Instance.CheckCurrency(anItem.ItemInfo.Price.CurrencyType, anItem.ItemInfo.Price.Amount * quantity, true))
        {
            LogManager.Instance.log("Can't buy if you don't have enough currency", LogPriority.Medium, "CollectibleItemManager", "buyItem");
            return;
        }

        // Items are added before currency is taken. For stack-limited items, the check above
        // ensures the full quantity fits, so the amount charged matches the amount added.
        AddPlayerItemQuantityBy(anItem.ItemInfo.Id, quantity, reasonId, reasonItemId);
        InventoryManager.Instance.DecreaseInventoryItem(anItem.ItemInfo.Price.CurrencyType, anItem.ItemInfo.Price.Amount * quantity, reasonId, reasonItemId);
    }

    public void BuyItem(int itemId, int quantity, int reasonId, int reasonItemId = 0)
    {
        CollectibleItem collectibleItem = GetItem(itemId);
        BuyItem(collectibleItem, quantity, reasonId, reasonItemId);
    }

    /// <summary>
	/// checks a collectible item does exists or not.
	/// </summary>
	/// <param name="itemId">referred item's id.</param>
	/// <returns> true if item does exists in game, false if doesn't exist.</returns>
	public bool DoesItemExists(int itemId)
	{
		return collectibleItemCollection.IsExists(itemId);
	}

	public bool DoesItemExists(CollectibleItem anItem)
	{
		// A null item counts as not existing, so callers need no separate null check.
		return anItem == null ? false : DoesItemExists(anItem.ItemInfo.Id);
	}

	/// <summary>
	/// FilterItems function is a feature of linq to c# for search in an game.
	/// </summary>
	/// <param name="lambda">search criteria operators.</param>
	/// <returns>result result of search operation.</returns>
	public List<CollectibleItem> FilterItems(System.Func<CollectibleItem, bool> lambda)
	{
		// LINQ Where throws on a null lambda. The list overload below treats a null lambda as
		// matching nothing instead.
		return collectibleItemCollection.CollectibleItemList.Where(lambda).ToList();
	}

	/// <summary>
	/// FilterItems function is a feature of linq to c# for search in an list.
	/// </summary>
	/// <param name="lambda">search criteria operators.</param>
	/// <param name="toFilter">list to filter.</param>
	/// <returns>list result of search</returns>
	public List<CollectibleItem> FilterItems(System.Func<CollectibleItem, bool> lambda, List<CollectibleItem> toFilter)
	{
		// A null toFilter or a null lambda gives an empty list rather than an error.
		List<CollectibleItem> result = new List<CollectibleItem>();
		if (toFilter != null) {
			foreach (var item in toFilter)
			{
				if (lambda != null && lambda(item) == true)
				{
					result.Add(item);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// return all collectible items in the game.
	/// </summary>
	/// <returns> result collection of collectible items in the game.</returns>
	public List<CollectibleItem> GetAllItems()
	{
		return collectibleItemCollection.CollectibleItemList;
	}
		
	/// <summary>
	/// getItem function returns an collectible item from game with searched id.
	/// </summary>
	/// <param name="itemId">id of searched item.</param>
	/// <returns> result an collectible item with searched id.</returns>
	public CollectibleItem GetItem(int itemId)
	{
		return collectibleItemCollection.GetCollectibleItem(itemId);
	}

	/// <summary>
	/// getItem fnction returns an collectible item from game with given name.
	/// </summary>
	/// <param name="itemName">name of searched item.</param>
	/// <returns> result an collectible item with searched name.</returns>
	public CollectibleItem GetItem(string itemName)
	{
		return collectibleItemCollection.GetCollectibleItem(itemName);
	}

    /// <summary>
    /// returns player item quantity
    /// </summary>
    /// <param name="itemName">name of the item</param>
    /// <returns> quantity if possible, 0 if fails </returns>
    public int GetPlayerItemQuantity(string itemName)
    {
        int quantity = 0;

        CollectibleItem item = GetItem(itemName);
        if (item != null)
        {
            quantity = GetPlayerItemQuantity(item);
        }

        return quantity;
    }

	/// <summary>
	/// getPlayerItemQuantity function returns item quantity of a collectible item from player's store.
	/// </summary>
	/// <param name="itemId">item id of a collectible item.</param>
	/// <returns> result item quantity according to an id.</returns>
	public int GetPlayerItemQuantity(int itemId)
	{
		// Items the player does not own have no entry and read as 0.
		int quantity = 0;
		if (playerItems.ContainsKey(itemId))
		{
			quantity = playerItems[itemId];
		}

		return quantity;
	}

	/// <summary>
	/// getPlayerItemQuantity function returns item quantity of a collectible item from player's store.
	/// </summary>
	/// <param name="anItem">an item</param>
	/// <returns> result item quantity according to an id.</returns>
	public int GetPlayerItemQuantity(CollectibleItem anItem)
	{
		return anItem == null ? 0 : GetPlayerItemQuantity(anItem.ItemInfo.Id);
	}

    /// <summary>
    /// Items are removed first, then the player is paid the unit price times quantity.
    /// </summary>
    public void SellItem(CollectibleItem anItem, int quantity, int reasonId, int reasonItemId = 0)
    {
        if (anItem == null)
        {
            LogManager.Instance.logError("CollectibleItem cannot be null", LogPriority.Medium, "CollectibleItemManager", "sellItem");
            return;
        }

        if (!DoesItemExists(anItem))
        {
            LogManager.Instance.logError("Can't SELL item if it doesn't exists in game", LogPriority.Medium, "CollectibleItemManager", "sellItem");
            return;
        }

        if (!DoesItemTypeExists(anItem.Type))
        {
            LogManager.Instance.logError("Can't SELL item if it's ITEM TYPE doesn't exists in game", LogPriority.Medium, "CollectibleItemManager", "sellItem");
            return;
        }

        if (!GetItemType(anItem.Type).Sellable)
        {
            LogManager.Instance.logError("This ITEM TYPE is not sellable: " + GetItemType(anItem.Type).Name, LogPriority.Medium, "CollectibleItemManager", "sellItem");
            return;
        }

        // Selling exactly the owned amount is allowed and leaves 0. Example: with 3 owned, selling
        // 3 passes and selling 4 is refused.
        if (GetPlayerItemQuantity(anItem) - quantity < 0)
        {
            LogManager.Instance.logError("Can't SELL item if you don't have enough in your storage", LogPriority.Medium, "CollectibleItemManager", "sellItem");
            return;
        }

        SubtractPlayerItemQuantityBy(anItem.ItemInfo.Id, quantity, reasonId, reasonItemId);
        InventoryManager.Instance.IncreaseInventoryItem(anItem.ItemInfo.Price.CurrencyType, anItem.ItemInfo.Price.Amount * quantity, reasonId, reasonItemId);
    }

	public void SellItem(int itemId, int quantity, int reasonId, int reasonItemId = 0)
    {
        CollectibleItem collectibleItem = GetItem(itemId);
        SellItem(collectibleItem, quantity, reasonId, reasonItemId);
    }

	/// <summary>
	/// subtracts item quantity by given value.
	/// </summary>
	/// <param name="itemId">target item's id.</param>
	/// <param name="subtractValue">subtracted value from item id.</param>
    public void SubtractPlayerItemQuantityBy(int itemId, int subtractValue, int reasonId, int reasonItemId = 0)
    {
        if (!DoesItemExists(itemId))
        {
            LogManager.Instance.logError(FluxUtils.stringArrayToString(new object[]{ itemId, ": Does not exists in game" }), LogPriority.Medium, "CollectibleItemManager", "subtractPlayerItemQuantityBy");
            return;
        }

        // A negative value is flipped rather than rejected, so subtracting -3 removes 3.
        if (subtractValue < 0)
        {
            LogManager.Instance.logWarning("Subtract Value must be greater than 0. Making the given value positive", LogPriority.Medium, "CollectibleItemManager", "subtractPlayerItemQuantityBy");
            subtractValue *= -1;
        }

        // A result below 0 is stored as 0 by SetPlayerItemQuantityTo.
        SetPlayerItemQuantityTo(itemId, GetPlayerItemQuantity(itemId) - subtractValue, reasonId, reasonItemId);
    }

    public void SubtractPlayerItemQuantityBy(CollectibleItem anItem, int subtractValue, int reasonId, int reasonItemId = 0)
    {
        // A null item is ignored without a log.
        if (anItem != null)
        {
            SubtractPlayerItemQuantityBy(anItem.ItemInfo.Id, subtractValue, reasonId, reasonItemId);
        }
    }

    /// <summary>
    /// Checks only that at least one is owned. This method itself does not change the stored
    /// quantity.
    /// </summary>
    public void UseItem(CollectibleItem anItem, bool instantUse, int reasonId, int reasonItemId = 0)
    {
        // DoesItemExists returns false for null, so a null item stops here before anItem.Type is
        // read.
        if (!DoesItemExists(anItem))
        {
            LogManager.Instance.logError("Can't USE item if it doesn't exists in game", LogPriority.Medium, "CollectibleItemManager", "useItem");
            return;
        }

        if (!DoesItemTypeExists(anItem.Type))
        {
            LogManager.Instance.logError("Can't USE item if it's ITEM TYPE doesn't exists in game", LogPriority.Medium, "CollectibleItemManager", "useItem");
            return;
        }

        if (!GetItemType(anItem.Type).Useable)
        {
            LogManager.Instance.logError(FluxUtils.stringArrayToString(new string[] { "This ITEM TYPE is not useable: ", GetItemType(anItem.Type).Name }), LogPriority.Medium, "CollectibleItemManager", "useItem");
            return;
        }

        if (GetPlayerItemQuantity(anItem) <= 0)
        {
            LogManager.Instance.log("Can't USE item if player doesn't have it in his/her inventory", LogPriority.Medium, "CollectibleItemManager", "useItem");
            return;
        }

        anItem.UseItem(instantUse);
    }

	/// <summary>
	/// useItem function uses item when utilize item on the level.
	/// </summary>
	/// <param name="itemId">target item's id.</param>
	/// <param name="instantUse">instant use of the item.</param>
    public void UseItem(int itemId, bool instantUse, int reasonId, int reasonItemId = 0)
    {
        CollectibleItem anItem = GetItem(itemId);
        UseItem(anItem, instantUse, reasonId, reasonItemId);
    }
	#endregion

	#region Actions
	/// <summary>
	/// setPlayerItemQuantityTo directly sets the given value of an collectible item in the player's store.
	/// </summary>
	/// <param name="itemId">referred item's target id.</param>
	/// <param name="newItemQuantity">target value of item.</param>
	private void SetPlayerItemQuantityTo(int itemId, int newItemQuantity, int reasonId, int reasonItemId = 0)
	{
		if (!DoesItemExists(itemId))
		{
			LogManager.Instance.logError(FluxUtils.stringArrayToString(new object[]{ itemId, ": Does not exists in game" }), LogPriority.Medium, "CollectibleItemManager", "setPlayerItemQuantityTo");
			return;
		}

		if (newItemQuantity < 0)
		{
            LogManager.Instance.logWarning(FluxUtils.stringArrayToString(new object[]{ "Can't set ITEM: ", itemId, " to a negative quantity. Setting it to 0 instead" }), LogPriority.Medium, "CollectibleItemManager", "setPlayerItemQuantityTo");
			newItemQuantity = 0;
		}

        // This is read before the write so the logged difference and the notification carry the
        // old value. Example: changing 5 to 2 logs -3.
        int oldQuantity = GetPlayerItemQuantity(itemId);

        // A quantity of 0 removes the entry, so playerItems holds only owned items and saved data
        // has no zero entries.
        if (newItemQuantity == 0)
        {
            playerItems.Remove(itemId);
        }
        else
        {
            playerItems[itemId] = newItemQuantity;
        }


        // This is logged even when the quantity is unchanged, in which case the difference is 0.
        LogManager.Instance.logDiff(reasonId, 9, newItemQuantity - oldQuantity, newItemQuantity, LevelManager.GetCurrentLevel(), reasonItemId, new Dictionary<string, object> { { "diffSubType", itemId } });

        CollectibleItem changedItem = GetItem(itemId);
        TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.CollectDropOutArea, new string[] { "DropName", changedItem.ItemInfo.Name });

        // Runs last, after the dictionary is updated, so subscribers read the new quantity. It
        // also triggers Save.
        NotifyDelegates(itemId, oldQuantity, newItemQuantity);
	}
	#endregion

	#region Item Type Actions
	/// <summary>
	/// addItemType function registers an item type in the game.
	/// </summary>
	/// <param name="newItemType">item type to register</param>
	public void AddItemType(CollectibleItemType newItemType)
	{	
        if (newItemType == null)
            return;

		// A duplicate id is logged but still replaces the earlier type, so the last one registered
		// wins.
		if (DoesItemTypeExists(newItemType))
		{
			LogManager.Instance.logWarning(FluxUtils.stringArrayToString(new string[] { "Item Type already exists in hash: ", newItemType.Name }), LogPriority.Medium, "CollectibleItemManager", "addItemType");
		}
		itemTypes[newItemType.Id] = newItemType;
	}
    #endregion

	#region Get Inventory Data
	/// <summary>
	/// checks does item type exists in game in the player's store according to target item type.
	/// </summary>
	/// <param name="itemTypeId">targeted item type's id</param>
	/// <returns>true if item type exists in game, false if the item type isn't registered.</returns>
	public bool DoesItemTypeExists(int itemTypeId)
	{
		return itemTypes.ContainsKey(itemTypeId);
	}

	public bool DoesItemTypeExists(CollectibleItemType itemType)
	{
		return itemType == null ? false : DoesItemTypeExists(itemType.Id);
	}

	/// <summary>
	/// returns all item types in the game.
	/// </summary>
	/// <returns> return a collection of item types in the game.</returns>
	public List<CollectibleItemType> GetAllItemTypes()
	{
		// Builds a new list on each call. Its order follows the dictionary and is not guaranteed.
		return itemTypes.Values.ToList();
	}

	/// <summary>
	/// getItemType function returns a item types in the game according to the given id.
	/// </summary>
	/// <param name="itemTypeId">searched item types id.</param>
	/// <returns> returns an item type according to its id.</returns>
	public CollectibleItemType GetItemType(int itemTypeId)
	{
		// An unknown id is logged and null is returned. Buy, sell and use check DoesItemTypeExists
		// first.
		if (DoesItemTypeExists(itemTypeId))
		{
			return itemTypes[itemTypeId];
		}
		else 
		{
			LogManager.Instance.logError(FluxUtils.stringArrayToString(new string[] { "Requested an unexisting item type: " + itemTypeId }), LogPriority.Medium, "CollectibleItemManager", "getItemType");
			return null;
		}
	}

	/// <summary>
	/// returns item count of a item type of player' store.
	/// </summary>
	/// <param name="itemTypeId">target item type's id.</param>
	/// <returns> item count of target item type in player's store.</returns>
	public int GetPlayerItemCountOfType(int itemTypeId)
	{
		if (!DoesItemTypeExists(itemTypeId))
		{
			LogManager.Instance.logError("Requested Item Type doesn't exists", LogPriority.Medium, "CollectibleItemManager", "getPlayerItemCountOfType");
			return 0;
		}

        // Sums the owned quantities of all catalog items of this type, skipping items that are not
        // owned. Example: items of this type owned 3 and 0, plus another type owned 5, gives 3.
        return GetAllItems().Aggregate(0, (accumulated, next) =>
               (next.Type != itemTypeId || GetPlayerItemQuantity(next.ItemInfo.Id) <= 0) ? accumulated : accumulated + GetPlayerItemQuantity(next));
	}
	#endregion

	#region Initilization Methods
    /// <summary>
    /// Overrided method for parent's initialization method
    /// </summary>
    public override IEnumerator InitializeManager()
    {
        // All three XML loads start together. Each callback increments initializedBundleCounter,
        // and nothing below runs until all three have called back.
        CollectibleItemTypeCollection itemTypeContainer = null;

        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<CollectibleItemTypeCollection>("CollectibleItemTypes", delegate(CollectibleItemTypeCollection loadedCollectibleItemTypeCollection)
        {
            itemTypeContainer = loadedCollectibleItemTypeCollection;
            ++initializedBundleCounter;
        }, false, XmlSourceType.Local);


        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<CollectibleItemCollection>("CollectibleItems", delegate(CollectibleItemCollection loadedCollectibleItemCollection)
        {
            collectibleItemCollection = loadedCollectibleItemCollection;
            ++initializedBundleCounter;
        }, false, XmlSourceType.Local);

        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<CollectibleRecipe.Collection>("CollectibleRecipes", delegate(CollectibleRecipe.Collection loadedRecipeCollection)
        {
            recipeCollection = loadedRecipeCollection;
            ++initializedBundleCounter;
        }, false, XmlSourceType.Local);

        // The 3 must match the number of loads started above. A load that never calls back keeps
        // this waiting.
        yield return new WaitUntil(() => initializedBundleCounter == 3);

        // Saved player data is loaded only after DataManager activation, and item types are
        // registered after that.
        yield return DataManager.WaitForActivation(null);

        LoadFluxData();

        for (int collectibleIndex = 0; collectibleIndex < itemTypeContainer.CollectibleItemTypeList.Count; ++collectibleIndex)
        {
            this.AddItemType(itemTypeContainer.CollectibleItemTypeList[collectibleIndex]);
        }

        // This comes last, so any Save before this point returns without saving.
        this.SetManagerReady();
    }

    /// <summary>
    /// Overrided method which contains all the required bundles for this manager to initialize
    /// </summary>
    public override void InitializeRequiredBundles()
    {
        // These names match the three collections loaded in InitializeManager.
        prioritizedBundles.Add("CollectibleItems");
        prioritizedBundles.Add("CollectibleItemTypes");
        prioritizedBundles.Add("CollectibleRecipes");
    }

    public CollectibleRecipe.Collection GetCollectibleRecipeCollection()
    {
        return recipeCollection; 
    }

    public CollectibleRecipe GetRecipe(CollectibleItem producedCollectibleItem)
    {
        if (producedCollectibleItem == null)
        {
            LogManager.Instance.logError("Given CollectibleItem is null", LogPriority.Medium, "CollectibleItemManager", "getRecipe");
            return null;
        }
        // Returns the first recipe that produces this item, or null when none does.
        return recipeCollection.collectibleRecipesList.Find(recipe => recipe.producedBoosterId == producedCollectibleItem.ItemInfo.Id);
    }

    public CollectibleRecipe GetRecipe(string producedCollectibleItemName)
    {
        return recipeCollection.collectibleRecipesList.Find(recipe => GetItem(recipe.producedBoosterId).ItemInfo.Name == producedCollectibleItemName);
    }

    /// <summary>
    /// Overrided save method of manager base class. All managers that saves to server has to 
    /// use this method as a basis.
    /// </summary>
    public override void Save()
    {
        // A change made before the manager is ready is not saved here. It is included in the next
        // save after SetManagerReady, since the whole map is written each time.
        if (!IsReady())
        {
            return;
        }

        SaveFluxData();
    }

    /// <summary>
    /// LoadFluxData loads stored item data according to FluxServer
    /// </summary>
    public void LoadFluxData()
    {
        // get the fluxdata class, if it can be grabbed (not null)
        FluxItemsData fluxItemsData = DataManager.Instance.GetFluxData<FluxItemsData>("Items");
        if (fluxItemsData != null)
        {
            // update values here
            playerItems.Clear();
            // Saved keys are strings and are converted back to int ids. A non-numeric key makes
            // Convert.ToInt32 throw, and two keys that convert to the same id make Add throw.
            foreach (KeyValuePair<string, int> itemPair in fluxItemsData.CollectibleItems)
            {
                playerItems.Add(System.Convert.ToInt32(itemPair.Key), itemPair.Value);
            }
            LogManager.Instance.log("FluxData is loaded", LogPriority.Medium, "CollectibleItemManager", "LoadFluxData");
        }
    }

    public void SaveFluxData()
    {
        if (sendToServerImmediately == false) // such value is evaluated in managerbase according to getdata info called in datamanager class
        {
            return;
        }
        // get the fluxdata class, if it can be grabbed (not null)
        FluxItemsData fluxCharacterData = DataManager.Instance.GetFluxData<FluxItemsData>("Items");
        if (fluxCharacterData != null)
        {
            // The saved map is rebuilt from scratch, so items no longer owned drop out of the
            // saved data.
            fluxCharacterData.CollectibleItems.Clear();
            foreach (KeyValuePair<int, int> itemPair in playerItems)
            {
                fluxCharacterData.CollectibleItems.Add(itemPair.Key.ToString(), itemPair.Value);
            }
            DataManager.Instance.SyncFluxData("Items", fluxCharacterData);
            LogManager.Instance.log("FluxData Save", LogPriority.Medium, "CollectibleItemManager", "SaveFluxData");
        }
    }
    #endregion
}
