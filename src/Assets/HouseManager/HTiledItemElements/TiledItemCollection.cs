/*
 * Loads tiled item definitions from XML. PostRead sorts them by required level and indexes them by
 * id for GetTiledItemById.
 */
using FluxCore;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;

[XmlRoot("TiledItemCollection")]
public class TiledItemCollection : IXMLCollection
{
	#region Fields

	[JsonIgnore, XmlIgnore]
	private readonly Dictionary<int, TiledItem> TiledItemDictById = new Dictionary<int, TiledItem>();

	[XmlElement("TiledItem")]
	public List<TiledItem> TiledItemList = new List<TiledItem>();
	
	#endregion


	#region Public Methods

	public TiledItem GetTiledItemById(int tiledItemId)
	{
		// Returns null for an id that is not indexed, including before PostRead runs.
		return (this.TiledItemDictById.ContainsKey(tiledItemId) ? this.TiledItemDictById[tiledItemId] : null);
	}

	public void PostRead()
	{	
		this.TiledItemList.Sort((a, b) => a.ItemInfo.GetRequiredLevel().CompareTo(b.ItemInfo.GetRequiredLevel()));

		foreach (TiledItem tiledItem in this.TiledItemList)
		{
			try
			{
				// A duplicate id throws here; the catch logs the item's name and keeps the first
				// item stored under that id.
				this.TiledItemDictById.Add(tiledItem.ItemInfo.Id, tiledItem);								
			}
			catch (Exception)
			{
				SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[]
				{
					"Same Key :", 
					tiledItem.ItemInfo.Name
				}), LogPriority.Critical, "TiledItemCollection", "PostRead");
			}
		}
	}

	#endregion
}
