/*
 * XML settings with root CutterSetting: the Fruit Cutter base Setting plus reward tiers, a skill
 * and a play cost. CutterGateway.LoadSettings reads them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evlevo.MiniGames
{
    [Serializable]
    [XmlRoot(ElementName="CutterSetting")]

    public class CutterSetting : global::MiniGames.FruitCutter.XML.Setting, IMiniGameSetting
    {
        [XmlArray("MiniGameRewards")]
        [XmlArrayItem("MiniGameReward")]
        public List<MiniGameReward> MiniGameRewards { get; set; }
        public SkillType MiniGameSkill { get; set; }
        public PlayCost PlayCost { get; set; }
        
    }
}
