using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.managers.rewardManager;

/// <summary>
/// One level of a skill: the skill experience (Target) that completes it and the rewards of reaching it.
/// </summary>
public class SkillLevel
{
    public int Level;

    public int Target;

    [XmlArray("SkillLevelRewards"), XmlArrayItem("Reward")]
    public List<RewardData> SkillLevelRewards = new List<RewardData>();
}
