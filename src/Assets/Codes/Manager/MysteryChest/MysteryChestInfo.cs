using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using FluxCore.Adaptors;

/// <summary>
/// A mystery chest event of the MysteryChests collection: between StartDate and EndDate (UTC) the player collects
/// chests of this kind, bought for OpenWithCashAmount cash (0: not sold) or, every FreeChestHours (0: never), one for
/// free. Opening a chest draws one of its Rewards; once every required reward has been drawn, the BigReward is given.
/// </summary>
public class MysteryChestInfo
{
    [XmlAttribute]
    public int Id;
    [XmlAttribute]
    public string ChestName;
    [XmlAttribute]
    public DateTime StartDate;
    [XmlAttribute]
    public DateTime EndDate;
    [XmlAttribute]
    public int OpenWithCashAmount;
    [XmlAttribute]
    public float FreeChestHours;
    public MysteryChestReward BigReward = new MysteryChestReward();
    [XmlArray("Rewards"), XmlArrayItem("Reward")]
    public List<MysteryChestReward> Rewards = new List<MysteryChestReward>();

    public MysteryChestReward GetBigReward()
    {
        return BigReward;
    }

    public List<MysteryChestReward> GetRequiredRewards()
    {
        return Rewards.FindAll(r => r.Required);
    }

    public List<MysteryChestReward> GetUnrequiredRewards()
    {
        return Rewards.FindAll(r => !r.Required);
    }

    public bool CanBuyWithCash()
    {
        return OpenWithCashAmount > 0;
    }

    public bool HaveFreeChestTimer()
    {
        return FreeChestHours > 0f;
    }

    public bool IsActive(DateTime utcNow)
    {
        return utcNow >= StartDate.ToUniversalTime() && utcNow < EndDate.ToUniversalTime();
    }

    /// <summary>
    /// Seconds until the event ends.
    /// </summary>
    public double GetRemainingTime()
    {
        double seconds = (EndDate.ToUniversalTime() - Timestamp.GetServerUtcDateTime()).TotalSeconds;
        return seconds > 0.0 ? seconds : 0.0;
    }
}

[XmlRoot("MysteryChestCollection")]
public class MysteryChestCollection
{
    [XmlElement("MysteryChest")]
    public List<MysteryChestInfo> MysteryChests = new List<MysteryChestInfo>();
}
