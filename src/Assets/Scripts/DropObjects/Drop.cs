/*
 * Describes one possible item drop: an item id, a sort order and a percent chance, with the item's
 * details looked up once and cached.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;

public class Drop
{
    public int Id;

    public int Order;

    public int Possibility;

    [JsonIgnore]
    [XmlIgnore]
    public CollectibleItem ItemDetails
    {
        get
        {
            if (_itemDetails == null)
            {
                _itemDetails = ManagerBase<CollectibleItemManager>.Instance.GetItem(Id);
            }
            return _itemDetails;
        }
    }

    [JsonIgnore]
    private CollectibleItem _itemDetails;

    public bool CalculatePossibility()
    {
        bool returnValue = false;
        // The int overload excludes 101, so random is 1..100: Possibility 30 succeeds on 30 of 100
        // values, 0 never succeeds, and 100 or more always does.
        int random = UnityEngine.Random.Range(1, 101);
        if (random <= Possibility)
        {
            returnValue = true;
        }
        return returnValue;
    }
}
