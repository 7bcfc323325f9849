/*
 * Base for body parts, dresses and item sets. Each subclass constructor sets ItemType, which is
 * kept out of both XML and JSON. The typed IsTypeOf overloads check ItemType before casting to the
 * subclass. GetTypeKey builds a category key from the subclass's own Type.
 */
using Newtonsoft.Json;
using System.Xml.Serialization;

public class CustomizableItem : ItemBase
{
	[XmlIgnore]
	[JsonIgnore]
	public CustomizableItemType ItemType;

	public bool ShowInAvatarCreation;

	public bool IsTypeOf(CustomizableItemType cType)
	{
		return ItemType == cType;
	}

	public bool IsTypeOf(BodyPartType bType)
	{
		return ItemType == CustomizableItemType.BodyPart && (this as BodyPart).Type == bType;
	}

	public bool IsTypeOf(DressType dType)
	{
		return ItemType == CustomizableItemType.Dress && (this as Dress).Type == dType;
	}

	public bool IsTypeOf(CustomizableItemSetType csType)
	{
		return ItemType == CustomizableItemType.CustomizableItemSet && (this as CustomizableItemSet).Type == csType;
	}

	public string GetTypeKey()
	{
		if (ItemType == CustomizableItemType.BodyPart)
		{
			return (this as BodyPart).Type.GetKey();
		}
		if (ItemType == CustomizableItemType.Dress)
		{
			return (this as Dress).Type.GetKey();
		}
		if (ItemType == CustomizableItemType.CustomizableItemSet)
		{
			return (this as CustomizableItemSet).Type.GetKey();
		}
		// Returned for any ItemType other than the three subclasses.
		return "INVALID_TYPE";
	}
}
