/*
 * Tiled item kinds, whose XML names are set equal to their member names.
 */
using System.Xml.Serialization;

public enum TiledItemType
{
    [XmlEnum(Name = "All")]
    All,
    [XmlEnum(Name = "WallPaper")]
    WallPaper,
    [XmlEnum(Name = "FloorTile")]
    FloorTile
}
