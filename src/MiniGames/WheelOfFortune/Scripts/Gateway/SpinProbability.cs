/*
 * Overrides Type and Value only to attach XML element names; the values stay stored in the base
 * Probability.
 */
using System;
using MiniGames.WheelOfFortune;
using System.Xml.Serialization;

public class SpinProbability : Probability
{
    #region Xml Properties 
    [XmlElement("Type")]
    public override SpinType Type
    {
        get { return base.Type; }
        set { base.Type = value; }
    }

    [XmlElement("Value")]
    public override int Value
    {
        get { return base.Value; }
        set { base.Value = value; }
    }
    #endregion
}
