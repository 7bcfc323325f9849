/*
 * One wheel configuration read from XML: the spin price, the rewards, a background set id,
 * free-spin limits and a minimum level. Interface-facing properties hide the XML-backed fields
 * from the XML and JSON serializers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using MiniGames.WheelOfFortune;
using com.calnero.xml;
using Newtonsoft.Json;

public class SpinSetting : ISetting
{
    #region Properties
    [XmlIgnore]
    [JsonIgnore]
    public object spinPrice
    {
        // Returns the Currency as an object; SpinBuyButton casts it back.
        get { return _spinPrice; }
    }

    [XmlIgnore]
    [JsonIgnore]
    public List<ISpinReward> spinRewards
    {
        get 
        {
            // Sorts the stored rewards in place using SpinReward's ordering on every read, then
            // returns a new list.
            _spinRewards.Sort();
            return _spinRewards.Cast<ISpinReward>().ToList(); 
        }
    }

    [XmlElement("BackgroundSetId")]
    public int backgroundSetId { get; set; }

    [XmlElement("FreeSpinPeriod")]
    public int freeSpinPeriod { get; set; }

    [XmlElement("MaxFreeSpin")]
    public int maxFreeSpin { get; set; }

    [XmlElement("MaxFreeSpinPeriod")]
    public int maxFreeSpinPeriod { get; set; }

    /// <summary>
    /// Read from MinLevel; nothing in these files uses it.
    /// </summary>
    [XmlElement("MinLevel")]
    public int minLevel { get; set; }
    #endregion

    #region Xml Properties
    [XmlElement("SpinPrice")]
    public Currency _spinPrice { get; set; }

    [XmlArray("SpinRewards"), XmlArrayItem("SpinReward")]
    public List<SpinReward> _spinRewards { get; set; }
    #endregion
}
