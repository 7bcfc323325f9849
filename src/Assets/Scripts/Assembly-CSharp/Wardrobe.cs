/*
 * Keeps the player's owned customizable items as a JSON-saved list of WardrobeElement records and
 * tracks which of them are active. Elements match on item kind plus id. Category checks (body part
 * type, dress type, set type) go through each element's looked-up definition and
 * CustomizableItem.IsTypeOf. Adding an element first deactivates the others in its category, and
 * adding a set also adds every item it lists. CheckXml checks for required active categories, and
 * FixDeletedActiveItems restores any that are missing from a supplied default list.
 */
using FluxCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Wardrobe
{
	/// <summary>
	/// Saved under the short key "il". AddWardrobeElement skips any kind-and-id pair already
	/// present, so each owned item appears once through that path.
	/// </summary>
	[JsonProperty("il")]
	public List<WardrobeElement> ItemList = new List<WardrobeElement>();

	/// <summary>
	/// Body part categories that must each have an active element; CheckXml reports any gaps and
	/// FixDeletedBodyParts fills them.
	/// </summary>
	[JsonIgnore]
	private readonly List<BodyPartType> defaultBodyPartTypes = new List<BodyPartType>
	{
		BodyPartType.Eye,
		BodyPartType.Nose,
		BodyPartType.Ear
	};

	/// <summary>
	/// Required set and dress categories, checked and filled the same way as the body part list.
	/// </summary>
	[JsonIgnore]
	private readonly List<CustomizableItemSetType> defaultCustomSetTypes = new List<CustomizableItemSetType> { CustomizableItemSetType.Costume };

	[JsonIgnore]
	private readonly List<DressType> defaultDressTypes = new List<DressType> { DressType.Foot };

	public void CheckWardrobe()
	{
	}

	/// <summary>
	/// Ownership ignores the active flag, and a null item yields false.
	/// </summary>
	public bool DoPlayerHaveItem(CustomizableItem cItem)
	{
		return GetWardrobeElement(cItem) != null;
	}

	public bool DoPlayerHaveItem(CustomizableItemType itemType, int itemId)
	{
		return GetWardrobeElement(itemType, itemId) != null;
	}

	/// <summary>
	/// Counts owned elements of one kind, active or not.
	/// </summary>
	public int GetItemCount(CustomizableItemType itemType)
	{
		return ItemList.FindAll((WardrobeElement w) => w.Type == itemType).Count;
	}

	/// <summary>
	/// Both kind and id must match, so a dress and a body part that share an id stay separate.
	/// </summary>
	public WardrobeElement GetWardrobeElement(CustomizableItemType itemType, int itemId)
	{
		return ItemList.Find((WardrobeElement w) => w.Type == itemType && w.ItemId == itemId);
	}

	public WardrobeElement GetWardrobeElement(CustomizableItem cItem)
	{
		return (cItem != null) ? GetWardrobeElement(cItem.ItemType, cItem.ItemInfo.Id) : null;
	}

	/// <summary>
	/// With deactivatePrev, only the first other active element of the same category is switched
	/// off. For example, activating foot dress 12 while foot dress 7 is active deactivates 7 and
	/// then activates 12. If cItem is not owned, an error is logged and nothing is activated.
	/// </summary>
	public void ActivateWardrobeElement(CustomizableItem cItem, bool deactivatePrev = true)
	{
		if (deactivatePrev)
		{
			WardrobeElement wardrobeElement = ItemList.Find((WardrobeElement x) => ((x.Type == CustomizableItemType.Dress && cItem.IsTypeOf(x.Dress.Type)) || (x.Type == CustomizableItemType.BodyPart && cItem.IsTypeOf(x.BodyPart.Type)) || (x.Type == CustomizableItemType.CustomizableItemSet && cItem.IsTypeOf(x.CustomSet.Type))) && x.CustomizableItem.ItemInfo.Id != cItem.ItemInfo.Id && x.IsActive);
			if (wardrobeElement != null)
			{
				DeactivateWardrobeElement(wardrobeElement);
			}
		}
		ActivateWardrobeElementGeneric(cItem);
	}

	public void DeactivateAllWardrobeElements(CustomizableItemType itemType)
	{
		foreach (WardrobeElement item in ItemList.FindAll((WardrobeElement w) => w.Type == itemType))
		{
			DeactivateWardrobeElement(item);
		}
	}

	/// <summary>
	/// Deactivates every element in cItem's category, including cItem's own element and any already
	/// inactive ones; each call is logged.
	/// </summary>
	public void DeactivateSameCategoryElements(CustomizableItem cItem)
	{
		foreach (WardrobeElement item in ItemList.FindAll((WardrobeElement w) => w.Type == cItem.ItemType))
		{
			if ((item.Type == CustomizableItemType.BodyPart && cItem.IsTypeOf(item.BodyPart.Type)) || (item.Type == CustomizableItemType.Dress && cItem.IsTypeOf(item.Dress.Type)) || (item.Type == CustomizableItemType.CustomizableItemSet && cItem.IsTypeOf(item.CustomSet.Type)))
			{
				DeactivateWardrobeElement(item);
			}
		}
	}

	/// <summary>
	/// Only clears the active flag and logs it; the element stays in ItemList.
	/// </summary>
	public void DeactivateWardrobeElement(WardrobeElement wElement)
	{
		if (wElement != null)
		{
			wElement.Activate(false);
			SingletonComponent<LogManager>.Instance.logAction(3202000, wElement.ItemId);
		}
	}

	private void ActivateWardrobeElementGeneric(CustomizableItem cItem)
	{
		if (cItem != null)
		{
			WardrobeElement wardrobeElement = GetWardrobeElement(cItem.ItemType, cItem.ItemInfo.Id);
			if (wardrobeElement != null)
			{
				wardrobeElement.Activate(true);
				SingletonComponent<LogManager>.Instance.logAction(3201000, wardrobeElement.ItemId);
			}
			else
			{
				Debug.LogError("Wardrobe --> ActivateWardrobeElement --> Couldn't find element ");
			}
		}
	}

	/// <summary>
	/// Returns the new element, or null if the item is already owned. Deactivating its category
	/// first makes a newly added active item the only active one there. A set adds its members
	/// recursively with the same flags. Because the set is added to ItemList before that loop, a
	/// set listing its own id stops at the ownership check.
	/// </summary>
	public WardrobeElement AddWardrobeElement(CustomizableItem cItem, bool active, int reasonId = -1, int reasonItemId = 0)
	{
		WardrobeElement result = null;
		if (!DoPlayerHaveItem(cItem))
		{
			DeactivateSameCategoryElements(cItem);
			result = new WardrobeElement(cItem);
			result.Activate(active);
			ItemList.Add(result);
			if (reasonId >= 0)
			{
				// Logged only when a reason id of zero or more is given; -1 skips it.
				SingletonComponent<LogManager>.Instance.logDiff(reasonId, 10, 1, 1, LevelManager.GetCurrentLevel(), reasonItemId, new Dictionary<string, object> { { "diffSubType", cItem.ItemInfo.Id } });
			}
			if (cItem.IsTypeOf(CustomizableItemType.CustomizableItemSet))
			{
				foreach (int item in (cItem as CustomizableItemSet).ItemList)
				{
					AddWardrobeElement(ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(item), active, reasonId, reasonItemId);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Logs an error instead of removing when the element is absent; its active state is not
	/// logged.
	/// </summary>
	public void RemoveWardrobeElement(WardrobeElement we)
	{
		if (ItemList.Contains(we))
		{
			ItemList.Remove(we);
		}
		else
		{
			Debug.LogError("Wardobe --> RemoveWardrobeElement --> List doesn't contains wardrobe element");
		}
	}

	/// <summary>
	/// Returns false with no log when ItemList is null or any element has a non-positive id.
	/// Otherwise, each required category with no active element is appended with a dash. For
	/// example, missing Nose and Foot gives "Nose-Foot-" in one high-priority error.
	/// </summary>
	public bool CheckXml()
	{
		bool result = true;
		if (ItemList != null)
		{
			if (ItemList.TrueForAll((WardrobeElement w) => w.CheckXml()))
			{
				List<WardrobeElement> activeElements = ItemList.FindAll((WardrobeElement w) => w.IsActive);
				string text = string.Empty;
				foreach (BodyPartType bpType in defaultBodyPartTypes)
				{
					if (activeElements.Find((WardrobeElement w) => w.Type == CustomizableItemType.BodyPart && w.BodyPart.Type == bpType) == null)
					{
						result = false;
						text = text + bpType + "-";
					}
				}
				foreach (DressType dType in defaultDressTypes)
				{
					if (activeElements.Find((WardrobeElement w) => w.Type == CustomizableItemType.Dress && w.Dress.Type == dType) == null)
					{
						result = false;
						text = text + dType + "-";
					}
				}
				foreach (CustomizableItemSetType csType in defaultCustomSetTypes)
				{
					if (activeElements.Find((WardrobeElement w) => w.Type == CustomizableItemType.CustomizableItemSet && w.CustomSet.Type == csType) == null)
					{
						result = false;
						text = text + csType + "-";
					}
				}
				if (!result)
				{
					SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("There must be at least one ", text, " category item"), LogPriority.High, "Wardrobe", "CheckXML", null);
				}
				return result;
			}
		}
		return false;
	}

	/// <summary>
	/// Active elements are collected once, before any fix runs; each fixer checks only its own
	/// kind. The defaults are split by kind with IsTypeOf and then cast.
	/// </summary>
	public void FixDeletedActiveItems(List<CustomizableItem> defaultItems)
	{
		if (defaultItems == null)
		{
			SingletonComponent<LogManager>.Instance.logError("defaultItems cannot be null", LogPriority.Low, "Wardrobe", "FixDeletedActiveItems", null);
			return;
		}
		List<WardrobeElement> activeItems = ItemList.FindAll((WardrobeElement w) => w.IsActive);
		List<BodyPart> defaultBodyParts = defaultItems.FindAll((CustomizableItem c) => c.IsTypeOf(CustomizableItemType.BodyPart)).Cast<BodyPart>().ToList();
		List<Dress> defaultDresses = defaultItems.FindAll((CustomizableItem c) => c.IsTypeOf(CustomizableItemType.Dress)).Cast<Dress>().ToList();
		List<CustomizableItemSet> defaultCustomSets = defaultItems.FindAll((CustomizableItem c) => c.IsTypeOf(CustomizableItemType.CustomizableItemSet)).Cast<CustomizableItemSet>().ToList();
		FixDeletedBodyParts(activeItems, defaultBodyParts);
		FixDeletedDresses(activeItems, defaultDresses);
		FixDeletedCustomizableItems(activeItems, defaultCustomSets);
	}

	/// <summary>
	/// For each required set type with no active element, the warning is logged even when no
	/// default exists. AddWardrobeElement does nothing for a default that is owned but inactive, so
	/// ActivateWardrobeElement is still needed to switch it on.
	/// </summary>
	private void FixDeletedCustomizableItems(List<WardrobeElement> activeItems, List<CustomizableItemSet> defaultCustomSets)
	{
		foreach (CustomizableItemSetType csType in defaultCustomSetTypes)
		{
			if (activeItems.Find((WardrobeElement w) => w.Type == CustomizableItemType.CustomizableItemSet && w.CustomSet.Type == csType) == null)
			{
				SingletonComponent<LogManager>.Instance.logWarning(FluxUtils.stringArrayToString("Fixing deleted customizable item for type ", csType), LogPriority.High, "Wardrobe", "FixDeletedCustomizableItems", null);
				CustomizableItemSet customizableItemSet = defaultCustomSets.Find((CustomizableItemSet w) => w.ItemType == CustomizableItemType.CustomizableItemSet && w.Type == csType);
				if (customizableItemSet != null)
				{
					AddWardrobeElement(customizableItemSet, true, 10300, 0);
					ActivateWardrobeElement(customizableItemSet);
				}
			}
		}
	}

	/// <summary>
	/// Same as the set fix, but the warning is logged only when a matching default dress is found;
	/// otherwise the gap stays silently.
	/// </summary>
	private void FixDeletedDresses(List<WardrobeElement> activeItems, List<Dress> defaultDresses)
	{
		foreach (DressType dType in defaultDressTypes)
		{
			if (activeItems.Find((WardrobeElement w) => w.Type == CustomizableItemType.Dress && w.Dress.Type == dType) != null)
			{
				continue;
			}
			Dress dress = defaultDresses.Find((Dress w) => w.ItemType == CustomizableItemType.Dress && w.Type == dType);
			if (dress != null)
			{
				SingletonComponent<LogManager>.Instance.logWarning(FluxUtils.stringArrayToString("Fixing deleted customizable item for type ", dType), LogPriority.High, "Wardrobe", "FixDeletedDresses", null);
				AddWardrobeElement(dress, true, 10300, 0);
				ActivateWardrobeElement(dress);
			}
		}
	}

	/// <summary>
	/// Same pattern for each required body part type.
	/// </summary>
	private void FixDeletedBodyParts(List<WardrobeElement> activeItems, List<BodyPart> defaultBodyParts)
	{
		foreach (BodyPartType bpType in defaultBodyPartTypes)
		{
			if (activeItems.Find((WardrobeElement w) => w.Type == CustomizableItemType.BodyPart && w.BodyPart.Type == bpType) != null)
			{
				continue;
			}
			BodyPart bodyPart = defaultBodyParts.Find((BodyPart w) => w.ItemType == CustomizableItemType.BodyPart && w.Type == bpType);
			if (bodyPart != null)
			{
				SingletonComponent<LogManager>.Instance.logWarning(FluxUtils.stringArrayToString("Fixing deleted customizable item for type ", bpType), LogPriority.High, "Wardrobe", "FixDeletedBodyParts", null);
				AddWardrobeElement(bodyPart, true, 10300, 0);
				ActivateWardrobeElement(bodyPart);
			}
		}
	}
}
