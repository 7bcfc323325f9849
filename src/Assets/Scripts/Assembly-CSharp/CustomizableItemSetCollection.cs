/*
 * XML-loaded catalogue of item sets plus default set configs. Lookups by id or name return the
 * first match or null. PostRead orders the list by required level, lowest first, so lookups and
 * any iteration see that order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("CustomizableItemSetCollection")]
public class CustomizableItemSetCollection : IXMLCollection
{
	[XmlArray("CustomizableItemSets")]
	[XmlArrayItem("CustomizableItemSet")]
	public List<CustomizableItemSet> CustomizableItemSetList = new List<CustomizableItemSet>();

	[XmlArray("DefaultCustomSets")]
	[XmlArrayItem("CustomizableItemConfig")]
	public List<CustomizableItemConfig> DefaultCustomSets = new List<CustomizableItemConfig>();

	public CustomizableItemSet GetCustomSet(int id)
	{
		return CustomizableItemSetList.Find((CustomizableItemSet x) => x.ItemInfo.Id == id);
	}

	public CustomizableItemSet GetCustomSet(string name)
	{
		return CustomizableItemSetList.Find((CustomizableItemSet x) => x.ItemInfo.Name == name);
	}

	public void PostRead()
	{
		// List.Sort is not stable, so sets with equal required levels can end up in any relative
		// order.
		CustomizableItemSetList.Sort(delegate(CustomizableItemSet a, CustomizableItemSet b)
		{
			return a.ItemInfo.GetRequiredLevel().CompareTo(b.ItemInfo.GetRequiredLevel());
		});
	}
}
