/*
 * Holds one character's outfit as a skin part plus a list of other parts, and answers queries
 * about it. Copy fills it from part controllers and replaces any part of the same type. The query
 * methods map the parts to item ids, items or colors. IsEqual compares two configs by item id and
 * chosen color.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterConfig
{
	public GameObject characterGO;

	public CharacterPart skinCharPart;

	public List<CharacterPart> partList = new List<CharacterPart>();

	public CharacterConfig()
	{
	}

	/// <summary>
	/// Copies the skin part and the parts into a new list, so adding or removing parts on either
	/// config leaves the other unchanged, while the CharacterPart objects themselves are shared. A
	/// null source gives an empty config with no skin part.
	/// </summary>
	public CharacterConfig(CharacterConfig charConfig)
	{
		if (charConfig != null)
		{
			skinCharPart = charConfig.skinCharPart;
			foreach (CharacterPart part in charConfig.partList)
			{
				partList.Add(part);
			}
		}
	}

	/// <summary>
	/// Returns the item ids of the listed parts; the skin part is not included. With
	/// excludeDefaultItems true, parts whose item the WardrobeManager reports as a default item are
	/// skipped.
	/// </summary>
	public List<int> GetCustomItemList(bool excludeDefaultItems = true)
	{
		List<int> list = new List<int>();
		foreach (CharacterPart part in partList)
		{
			if (!excludeDefaultItems || !ManagerBase<WardrobeManager>.Instance.IsDefaultCustomizableItem(part.itemBase as CustomizableItem))
			{
				list.Add(part.itemBase.ItemInfo.Id);
			}
		}
		return list;
	}

	/// <summary>
	/// Only controllers in the Bought state are taken unless includeUnboughts is set, and a null
	/// list leaves the config untouched, skin included. Each taken part replaces any existing part
	/// of the same part type, so a new hat removes the old hat while other types stay. clearAll
	/// first empties the list, so only the taken parts remain.
	/// </summary>
	public void Copy(List<CharacterPartController> partControllerList, CharacterPartController skinPartController, bool includeUnboughts = false, bool clearAll = false)
	{
		if (partControllerList == null)
		{
			return;
		}
		if (clearAll)
		{
			partList.Clear();
		}
		// The skin changes only for a non-null controller that is bought or when unbought parts
		// are allowed; otherwise the current skin stays.
		if (skinPartController != null && (includeUnboughts || skinPartController.state == CharacterPartState.Bought))
		{
			skinCharPart = skinPartController.charPart;
		}
		foreach (CharacterPartController partController in partControllerList)
		{
			if (includeUnboughts || partController.state == CharacterPartState.Bought)
			{
				partList.RemoveAll((CharacterPart p) => p.GetPartType() == partController.charPart.GetPartType());
				partList.Add(partController.charPart);
			}
		}
	}

	/// <summary>
	/// Picks the lookup by the item's kind and returns the item currently worn in the same slot.
	/// Null input, or an item that is neither a body part, a dress nor a set, gives null.
	/// </summary>
	public CustomizableItem GetActiveCustomizableItemForType(CustomizableItem cItem)
	{
		if (cItem == null)
		{
			return null;
		}
		CustomizableItem customizableItem = null;
		if (cItem.IsTypeOf(CustomizableItemType.BodyPart))
		{
			customizableItem = GetActiveBodyPartForType(cItem.ConvertItem<BodyPart>().Type);
		}
		else if (cItem.IsTypeOf(CustomizableItemType.Dress))
		{
			customizableItem = GetActiveDressForType(cItem.ConvertItem<Dress>().Type);
		}
		else if (cItem.IsTypeOf(CustomizableItemType.CustomizableItemSet))
		{
			customizableItem = GetActiveSetForType(cItem.ConvertItem<CustomizableItemSet>().Type);
		}
		return customizableItem;
	}

	/// <summary>
	/// True when both configs have the same skin, the same number of parts, and every part here has
	/// a match in other by item id and color; the order of parts does not matter.
	/// </summary>
	public bool IsEqual(CharacterConfig other)
	{
		if (other == null || other.partList.Count != partList.Count || !IsSamePart(skinCharPart, other.skinCharPart))
		{
			return false;
		}
		foreach (CharacterPart part in partList)
		{
			if (!other.partList.Exists((CharacterPart otherPart) => IsSamePart(part, otherPart)))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Two nulls match and one null does not. A missing color counts as ColorType.None and a
	/// missing item as id -1, so two parts with neither item nor color match.
	/// </summary>
	private static bool IsSamePart(CharacterPart part, CharacterPart otherPart)
	{
		if (part == null || otherPart == null)
		{
			return part == otherPart;
		}
		ColorType color = (part.selectedColor != null) ? part.selectedColor.Type : ColorType.None;
		ColorType otherColor = (otherPart.selectedColor != null) ? otherPart.selectedColor.Type : ColorType.None;
		int itemId = (part.itemBase != null) ? part.itemBase.ItemInfo.Id : -1;
		int otherItemId = (otherPart.itemBase != null) ? otherPart.itemBase.ItemInfo.Id : -1;
		return itemId == otherItemId && color == otherColor;
	}

	/// <summary>
	/// Empties the parts and sets a fresh default skin part with no color, which gives the starting
	/// outfit.
	/// </summary>
	public void ResetConfig()
	{
		partList.Clear();
		skinCharPart = new CharacterPart("evlevo_bodypart_skin_yellow", ColorType.None, null);
	}

	/// <summary>
	/// The skin item is appended last, after every listed part.
	/// </summary>
	public List<CustomizableItem> GetCustomizableItemList()
	{
		List<CustomizableItem> list = new List<CustomizableItem>();
		foreach (CharacterPart part in partList)
		{
			list.Add(part.itemBase as CustomizableItem);
		}
		if (skinCharPart != null)
		{
			list.Add(skinCharPart.itemBase as CustomizableItem);
		}
		return list;
	}

	/// <summary>
	/// Maps item id to chosen color for parts that have a color; the skin part is not included.
	/// </summary>
	public Dictionary<int, ColorType> GetColorSelectionDict()
	{
		Dictionary<int, ColorType> dictionary = new Dictionary<int, ColorType>();
		foreach (CharacterPart part in partList)
		{
			if (part.selectedColor != null)
			{
				dictionary.Add(part.itemBase.ItemInfo.Id, part.selectedColor.Type);
			}
		}
		return dictionary;
	}

	/// <summary>
	/// The skin is held apart from partList, so the Skin type reads skinCharPart; other types take
	/// the first part whose item is of that type, or null.
	/// </summary>
	private CustomizableItem GetActiveBodyPartForType(BodyPartType bpType)
	{
		CustomizableItem result = null;
		CharacterPart characterPart = ((bpType != BodyPartType.Skin) ? partList.Find((CharacterPart cp) => (cp.itemBase as CustomizableItem).IsTypeOf(bpType)) : skinCharPart);
		if (characterPart != null)
		{
			result = characterPart.itemBase as CustomizableItem;
		}
		return result;
	}

	private CustomizableItem GetActiveDressForType(DressType dType)
	{
		CustomizableItem result = null;
		CharacterPart characterPart = partList.Find((CharacterPart cp) => (cp.itemBase as CustomizableItem).IsTypeOf(dType));
		if (characterPart != null)
		{
			result = characterPart.itemBase as CustomizableItem;
		}
		return result;
	}

	private CustomizableItem GetActiveSetForType(CustomizableItemSetType cSetType)
	{
		CustomizableItem result = null;
		CharacterPart characterPart = partList.Find((CharacterPart cp) => (cp.itemBase as CustomizableItem).IsTypeOf(cSetType));
		if (characterPart != null)
		{
			result = characterPart.itemBase as CustomizableItem;
		}
		return result;
	}
}
