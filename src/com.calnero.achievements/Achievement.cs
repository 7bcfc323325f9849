using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.core.objective;
using com.calnero.requirements;
using com.calnero.xml;

namespace com.calnero.achievements
{
    /// <summary>
    /// An achievement as Achievements.xml declares it: shown once its requirements hold, with its tasks as tiers
    /// (do it 1 time, 5 times…), each paying its own rewards when the player takes them.
    /// </summary>
    public class Achievement
    {
        public int Id;
        public string Name;
        public string Description;
        public SpritePath Thumbnail;

        [XmlArray("Requirements")]
        [XmlArrayItem("Requirement")]
        public List<Requirement> Requirements = new List<Requirement>();

        [XmlArray("Tasks")]
        [XmlArrayItem("Task")]
        public List<TaskInfo> Tasks = new List<TaskInfo>();
    }

    [XmlRoot("AchievementCollection")]
    public class AchievementCollection
    {
        [XmlElement("Achievement")]
        public List<Achievement> AchievementList = new List<Achievement>();
    }
}
