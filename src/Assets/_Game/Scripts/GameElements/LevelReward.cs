/*
 * A reward tier: a percentage plus its rewards, read from Rewards/Reward XML elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.managers.rewardManager;

public class LevelReward
{
	public int Percentage;

	[XmlArray("Rewards")]
	[XmlArrayItem("Reward")]
	public List<RewardData> Rewards = new List<RewardData>();
}
