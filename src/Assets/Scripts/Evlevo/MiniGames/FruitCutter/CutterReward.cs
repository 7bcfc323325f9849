/*
 * Reward tier compared by Score, so sorting a list orders it by ascending score; drops come from
 * Drops/Drop XML elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
///  복수 보상
/// </summary>
public class MiniGameReward : IComparable<MiniGameReward>
{
    public float CoinMultiplier;
    public int Experience;
    public int Score;
    public int Skill;

    [XmlArray("Drops")]
    [XmlArrayItem("Drop")] 
    public List<Drop> DropItems = new List<Drop>();
    
    public int CompareTo(MiniGameReward other)
    {
       return this.Score.CompareTo(other.Score);
    }
}
