using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.managers.rewardManager;
using com.calnero.xml;

namespace com.calnero.core.objective
{
    /// <summary>
    /// A task as a quest or achievement in XML declares it: its id, its type (a TaskTypes name), its parameters
    /// ("Target" is how many times, or how much, the player must do it) and the rewards it pays on its own.
    /// </summary>
    public class TaskInfo
    {
        public int Id;
        public string Type;

        [XmlArray("TaskParameters")]
        [XmlArrayItem("TaskParameter")]
        public List<KeyValue<string, string>> TaskParameters = new List<KeyValue<string, string>>();

        [XmlArray("Rewards")]
        [XmlArrayItem("Reward")]
        public List<RewardData> Rewards = new List<RewardData>();
    }
}
