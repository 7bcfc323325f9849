/*
 * Normalizes lists of outfit item names so that each category holds one item, and checks that
 * every category in DressUpConstants.defaultItems is covered. The category is the third
 * underscore-separated segment of an item name. The string-list overload does the main work: it
 * keeps the first item found for each category and adds the default item for any category that is
 * missing. The CustomizableItem overload turns the items into names, runs them through that
 * overload, rebuilds the items through WardrobeManager and removes the items that a set already
 * holds. The CharacterConfig overload only reports whether every default category is covered.
 */
using System.Collections.Generic;
using System;
using System.Linq;

using FluxCore;
using UnityEngine;

public static class CharacterValidator
{

    /// <summary>
    /// Gathers the part names and the skin part name, then returns false at the first default
    /// category that no name matches. A null config gives an empty list, so the result is false
    /// unless defaultItems is empty.
    /// </summary>
    public static bool ValidateCustomItemList(CharacterConfig charConfig)
    {
        bool result = true;

        // Get item list
        List<string> ciList = new List<string>();
        if (charConfig != null)
        {
            foreach (var ci in charConfig.partList)
            {
                ciList.Add(ci.PartName);
            }
            ciList.Add(charConfig.skinCharPart.PartName);
        }

        foreach (var defKeyValue in DressUpConstants.defaultItems)
        {
            if (!ValidateWithType(defKeyValue.Key, ciList))
            {
                result = false;
                break;
            }
        }

        return result;
    }

    public static List<CustomizableItem> ValidateCustomItemList(List<CustomizableItem> itemList)
    {
        List<string> ciList = new List<string>();

        if (itemList != null)
        {
            foreach (var ci in itemList)
            {
                // Items without info or without a name are left out here, so their categories can
                // be refilled with defaults by the next step.
                if (ci != null &&
                    ci.ItemInfo != null &&
                    ci.ItemInfo.Name != null)
                {
                    ciList.Add(ci.ItemInfo.Name);
                }
            }
        }

        ciList = ValidateCustomItemList(ciList);

        if (itemList == null)
        {
            itemList = new List<CustomizableItem>();
        }

        // The caller's list is cleared and refilled in place, so when a list is passed in, the
        // returned list is that same object.
        itemList.Clear();
        foreach (var itemName in ciList)
        {
            itemList.Add(ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(itemName));
        }


        List<CustomizableItem> cItemSetList = itemList.FindAll(ci => ci.IsTypeOf(CustomizableItemType.CustomizableItemSet));

        foreach (var cItem in cItemSetList)
        {
            // Removes every item whose Id is listed in a set's ItemList, so parts a set already
            // supplies are not kept beside it; the set item itself stays.
            itemList.RemoveAll(c => (cItem as CustomizableItemSet).ItemList.Contains(c.ItemInfo.Id));
        }


        return itemList;
    }


    // Convert list to dictionary.
    // CategoryName : ItemName
    public static List<string> ValidateCustomItemList(List<string> itemList)
    {
        Dictionary<string, string> itemListDic = new Dictionary<string, string>();

        if (itemList != null)
        {
            foreach (string item in itemList)
            {

                var categoryName = GetCategoryName(item);
                // A name with fewer than three segments has no category and is dropped from the
                // result.
                if (categoryName == null)
                {
                    continue;
                }
                // The first item wins for each category. For example, "a_b_hat_red" followed by
                // "a_b_hat_blue" both map to "hat", so only the red one is kept and the blue one
                // is logged.
                if (!itemListDic.ContainsKey(categoryName))
                {
                    itemListDic.Add(categoryName, item);
                }
                else
                {
                    SingletonComponent<LogManager>.Instance.log("ItemList has same categoryItem :" + categoryName + " - " + item, LogPriority.EXTREME);
                }
            }
        }


        // Any default category still missing gets its default item, so the result covers every key
        // in defaultItems.
        foreach (var defKeyValue in DressUpConstants.defaultItems)
        {
            if (!itemListDic.ContainsKey(defKeyValue.Key))
            {
                itemListDic.Add(defKeyValue.Key, defKeyValue.Value);

                SingletonComponent<LogManager>.Instance.log("ItemList corrected with default item :" + defKeyValue.Key + " - " + defKeyValue.Value, LogPriority.EXTREME);
            }
        }

        return itemListDic.Values.ToList();
    }

    static string GetCategoryName(string itemName)
    {
        string categoryName = null;
        // For example, "a_b_hat_red" yields "hat", while "a_b" has only two segments and yields
        // null.
        var splitted = itemName.Split('_');
        if (splitted != null && splitted.Length >= 3)
        {
            categoryName = splitted[2];
        }
        return categoryName;
    }

    static bool ValidateWithType(string cItemType, List<string> itemList)
    {
        // Find returns null when no name matches, so this is true only when some name's category
        // equals the type.
        return !(itemList.Find(cItemName => ValidateWithType(cItemType, cItemName)) == null);
    }

    static bool ValidateWithType(string cItemType, string itemName)
    {
        bool result = false;

        var extractedType = GetCategoryName(itemName);
        if (extractedType == cItemType)
        {
            result = true;
        }

        return result;
    }
}
