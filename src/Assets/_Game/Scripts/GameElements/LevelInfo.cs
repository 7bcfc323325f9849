/*
 * One level's Id, experience value and reward tiers, read from LevelRewards/LevelReward XML
 * elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.managers.rewardManager;

public class LevelInfo
{
	public int Id;

	public int Experience;

	[XmlArray("LevelRewards")]
	[XmlArrayItem("LevelReward")]
	public List<LevelReward> LevelRewardList = new List<LevelReward>();
}
