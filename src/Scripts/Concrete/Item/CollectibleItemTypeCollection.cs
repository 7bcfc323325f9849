/*
 * XML root for the list of item categories; it only holds the deserialized list and does no
 * indexing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using FluxCore;

[XmlRoot("CollectibleItemTypeCollection")]
public class CollectibleItemTypeCollection
{
    [XmlArray("CollectibleItemTypes")]
    [XmlArrayItem("CollectibleItemType")]
    public List<CollectibleItemType> CollectibleItemTypeList = new List<CollectibleItemType>();
}
