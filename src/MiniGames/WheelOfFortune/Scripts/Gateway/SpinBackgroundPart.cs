/*
 * A wheel background part read from XML; its name comes from Name, and its atlas and sprite both
 * come from the Thumbnail SpritePath.
 */
using FluxCore;
using MiniGames.WheelOfFortune;
using System.Xml.Serialization;
using com.calnero.xml;

public class SpinBackgroundPart : IBackgroundPart
{
    #region Properties
    /// <summary>
    /// Computed from _spritePath, so this throws if no Thumbnail element was read.
    /// </summary>
    [XmlIgnore]
    public string atlasName
    {
        get { return _spritePath.AtlasName; }
    }

    [XmlElement("Name")]
    public string name { get; set; }

    [XmlIgnore]
    public string spriteName
    {
        get { return _spritePath.SpriteName; }
    }
    #endregion

    #region Xml Properties
    [XmlElement("Thumbnail")]
    public SpritePath _spritePath;
    #endregion
}
