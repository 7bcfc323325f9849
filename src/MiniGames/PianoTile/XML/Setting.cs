using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace MiniGames.PianoTile.XML
{
    /// <summary>
    /// The piano tiles' rules as read from its settings XML; the note sounds are filled in from their asset bundle.
    /// </summary>
    [Serializable]
    public class Setting : ISetting
    {
        public float gameTime { get; set; }

        [XmlArray("Notes"), XmlArrayItem("Note")]
        public List<string> notes { get; set; }

        [XmlIgnore]
        public Dictionary<string, AudioClip> noteSounds { get; set; }
    }
}
