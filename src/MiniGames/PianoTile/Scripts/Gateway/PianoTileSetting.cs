/*
 * Maps the PianoTileSetting XML root onto the game's own setting and adds the reward list, skill
 * type and play cost that MiniGameManager reads.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.xml;

namespace Evlevo.MiniGames
{
    [Serializable]
    [XmlRoot("PianoTileSetting")]
    public class PianoTileSetting : global::MiniGames.PianoTile.XML.Setting, IMiniGameSetting
    {
        /// <summary>
        /// MiniGameManager sorts this list after loading.
        /// </summary>
        [XmlArray("MiniGameRewards"), XmlArrayItem("MiniGameReward")]
        public List<MiniGameReward> MiniGameRewards { get; set; }

        public SkillType MiniGameSkill { get; set; }

        public PlayCost PlayCost { get; set; }
    }
}
