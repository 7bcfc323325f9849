/*
 * Root read from the surprise items XML; each SurpriseItem element becomes one list entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The SurpriseItems collection.
/// </summary>
[XmlRoot("SurpriseItemCollection")]
public class SurpriseItemCollection
{
    [XmlArray("SurpriseItems"), XmlArrayItem("SurpriseItem")]
    public List<SurpriseItem> SurpriseItems = new List<SurpriseItem>();
}
