/*
 * XML-serialized basketball settings that add reward tiers, read from
 * MiniGameRewards/MiniGameReward elements, plus a skill type and a play cost to the shared
 * setting.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evlevo.MiniGames{
	[System.Serializable]
	[XmlRoot("BasketSetting")]
	public class BasketSetting : global::MiniGames.BasketBall.XML.Setting, IMiniGameSetting{
		[XmlArray("MiniGameRewards")]
		[XmlArrayItem("MiniGameReward")]
		public List<MiniGameReward> MiniGameRewards {get; set;}
		public SkillType MiniGameSkill {get; set;}
		public PlayCost PlayCost {get; set;}
	}
}
