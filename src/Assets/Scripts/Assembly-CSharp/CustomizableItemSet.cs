/*
 * Item that groups other items by id; Wardrobe adds each id in ItemList when the set itself is
 * added.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class CustomizableItemSet : CustomizableItem
{
	public bool AffectOnlyBody;

	[XmlElement("Type")]
	public CustomizableItemSetType Type;

	public List<int> ItemList = new List<int>();

	public CustomizableItemSet()
	{
		ItemType = CustomizableItemType.CustomizableItemSet;
	}
}
