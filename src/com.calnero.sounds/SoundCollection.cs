/*
 * Holds the sounds read from XML as Sound elements, each with Id, Type and Volume attributes (Sfx
 * and 1 when left out), plus an id index that PostRead rebuilds from the list. GetSound sees only
 * what was in the list at the last PostRead, while GetFirstSoundOfType scans the list itself in
 * its current order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace com.calnero.sounds
{
    public enum SoundType
    {
        Sfx,
        Music
    }

    /// <summary>
    /// A sound the game plays by its id; its clip is Resources/Sounds/Id.
    /// </summary>
    public class SoundInfo
    {
        [XmlAttribute("Id")]
        public string Id;

        [XmlAttribute("Type")]
        public SoundType Type = SoundType.Sfx;

        [XmlAttribute("Volume")]
        public float Volume = 1f;
    }

    /// <summary>
    /// The sounds the game knows (Resources/Xml/Sounds.xml), by id.
    /// </summary>
    [XmlRoot("SoundCollection")]
    public class SoundCollection : IXMLCollection
    {
        [XmlElement("Sound")]
        public List<SoundInfo> SoundList = new List<SoundInfo>();

        [XmlIgnore]
        private readonly Dictionary<string, SoundInfo> soundsById = new Dictionary<string, SoundInfo>();

        public SoundInfo GetSound(string id)
        {
            SoundInfo sound;
            // A null id gives null rather than the exception a Dictionary lookup throws on a null
            // key.
            return id != null && soundsById.TryGetValue(id, out sound) ? sound : null;
        }

        public SoundInfo GetFirstSoundOfType(SoundType type)
        {
            return SoundList.Find(s => s.Type == type);
        }

        public void PostRead()
        {
            soundsById.Clear();
            foreach (SoundInfo sound in SoundList)
            {
                // When an id repeats, the later entry replaces the earlier one in the index.
                soundsById[sound.Id] = sound;
            }
        }
    }
}
