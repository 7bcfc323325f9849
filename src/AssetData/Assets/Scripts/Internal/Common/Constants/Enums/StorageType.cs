/*
 * Storage kinds, whose XML names are set to match their member names.
 */
using System.Xml.Serialization;

public enum StorageType
{
    [XmlEnum(Name = "Decoration")] Decoration,

    [XmlEnum(Name = "Collectible")] Collectible,
}
