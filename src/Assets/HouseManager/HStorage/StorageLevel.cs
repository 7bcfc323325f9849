using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.requirements;

/// <summary>
/// One level of a storage's capacity: how many items the storage holds at that level, and what upgrading to it asks.
/// </summary>
public class StorageLevel
{
    public int Level;

    public int Capacity;

    [XmlArray("Requirements"), XmlArrayItem("Requirement")]
    public List<Requirement> Requirements = new List<Requirement>();
}
