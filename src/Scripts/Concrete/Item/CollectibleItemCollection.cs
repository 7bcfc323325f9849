/*
 * Holds the loaded item list. Once PostRead runs, it indexes the list by id and by name, so
 * lookups by either return the same object. Before PostRead, both lookups find nothing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;
using com.calnero.xml;
using FluxCore;

[XmlRoot("CollectibleItemCollection")]
public class CollectibleItemCollection : IXMLCollection
{
    [XmlArray("CollectibleItems")]
    [XmlArrayItem("CollectibleItem")]
    public List<CollectibleItem> CollectibleItemList = new List<CollectibleItem>();

    [JsonIgnore]
    [XmlIgnore]
    private readonly Dictionary<int, CollectibleItem> CollectibleItemById = new Dictionary<int, CollectibleItem>();

    [JsonIgnore]
    [XmlIgnore]
    private readonly Dictionary<string, CollectibleItem> CollectibleItemByName = new Dictionary<string, CollectibleItem>();

    public CollectibleItem GetCollectibleItem(string cName)
    {
        CollectibleItem item;
        // Returns null when the name isn't indexed. A null name throws from the dictionary.
        CollectibleItemByName.TryGetValue(cName, out item);

        return item;
    }

    public CollectibleItem GetCollectibleItem(int cId)
    {
        CollectibleItem item;
        CollectibleItemById.TryGetValue(cId, out item);

        return item;
    }

    public bool IsExists(int cId)
    {
        return CollectibleItemById.ContainsKey(cId);
    }

    public void PostRead()
    {
        foreach (var collectibleItem in CollectibleItemList)
        {
            try
            {
                // The id is added before the name. A duplicate id therefore skips both entries,
                // while a duplicate name leaves the item findable by id only. Either way the error
                // is logged and the loop goes on.
                CollectibleItemById.Add(collectibleItem.ItemInfo.Id, collectibleItem);
                CollectibleItemByName.Add(collectibleItem.ItemInfo.Name, collectibleItem);
            }
            catch (System.Exception)
            {
                LogManager.Instance.logError("Same Key :" + collectibleItem.ItemInfo.Name, LogPriority.Normal, "CollectibleItemCollection", "PostRead");
            }
        }
    }
}
