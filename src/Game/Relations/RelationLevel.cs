using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.managers.rewardManager;

/// <summary>
/// A level of a relation type: reached once the points of its type come to Target. Reaching it pays
/// LevelUpRewards; a friend at this level gives DailyVisitRewards (and may drop DailyVisitDrops) on the day's
/// first visit.
/// </summary>
public class RelationLevel
{
    public int Id;
    public RelationType Type;
    public int Level;
    public int Target;
    // Localization key of the level's title.
    public string Title;

    [XmlArray("LevelUpRewards"), XmlArrayItem("Reward")]
    public List<RewardData> LevelUpRewards = new List<RewardData>();

    [XmlArray("DailyVisitRewards"), XmlArrayItem("Reward")]
    public List<RewardData> DailyVisitRewards = new List<RewardData>();

    // The items a visit of the day may drop besides DailyVisitRewards.
    [XmlArray("DailyVisitDrops"), XmlArrayItem("Drop")]
    public List<Drop> DailyVisitDrops = new List<Drop>();
}
