/*
 * A wheel background set read from XML by Id, whose part and color lists are exposed as
 * interface-typed lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using MiniGames.WheelOfFortune;
using Newtonsoft.Json;

public class SpinBackgroundSet : IBackgroundSet
{
    #region Properties
    [JsonIgnore]
    [XmlIgnore]
    public List<IBackgroundPart> backgroundParts
    {
        // Builds a new list on each read, so changes to the returned list do not reach
        // _backgroundParts.
        get { return _backgroundParts.Cast<IBackgroundPart>().ToList(); }
    }

    [XmlElement("Id")]
    public int id { get; set; }

    [JsonIgnore]
    [XmlIgnore]
    public List<IPartColor> partColors
    {
        get 
        {
            // Sorts the stored list in place by Order on every read, then returns a new copy.
            _partColors.Sort();
            return _partColors.Cast<IPartColor>().ToList(); 
        }
    }
    #endregion

    #region Xml Properties
    [XmlArray("BackgroundParts"), XmlArrayItem("BackgroundPart")]
    public List<SpinBackgroundPart> _backgroundParts;

    [XmlArray("PartColors"), XmlArrayItem("PartColor")]
    public List<SpinPartColor> _partColors;
    #endregion
}
