/*
 * XML-loaded catalogue of dresses plus default dress configs. Lookups by id or name return the
 * first match or null. PostRead sorts dresses by required level, lowest first; PrintAll writes the
 * count and then each dress's id and name to the Unity log.
 */
using FluxCore;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("DressCollection")]
public class DressCollection : IXMLCollection
{
	[XmlArray("Dresses")]
	[XmlArrayItem("Dress")]
	public List<Dress> DressList = new List<Dress>();

	[XmlArray("DefaultDresses")]
	[XmlArrayItem("CustomizableItemConfig")]
	public List<CustomizableItemConfig> DefaultDresses = new List<CustomizableItemConfig>();

	public Dress GetDressDetailsById(int dressId)
	{
		return DressList.Find((Dress item) => item.ItemInfo.Id == dressId);
	}

	public Dress GetDressDetailsByName(string dressName)
	{
		return DressList.Find((Dress item) => item.ItemInfo.Name == dressName);
	}

	public void PostRead()
	{
		// List.Sort is unstable, so dresses with equal required levels may swap places between
		// loads.
		DressList.Sort(delegate(Dress a, Dress b)
		{
			return a.ItemInfo.GetRequiredLevel().CompareTo(b.ItemInfo.GetRequiredLevel());
		});
	}

	public void PrintAll()
	{
		int count = DressList.Count;
		Debug.Log("Total DressCount -->" + count);
		for (int i = 0; i < count; i++)
		{
			Debug.Log("DressId -->" + DressList[i].ItemInfo.Id + "DressName -->" + DressList[i].ItemInfo.Name);
		}
	}
}
