using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.core.objective;
using com.calnero.managers.rewardManager;
using com.calnero.requirements;
using com.calnero.xml;

namespace com.calnero.quests
{
    /// <summary>
    /// A quest as Quests.xml declares it: offered once its requirements hold (and, in a serial quest, once the quest
    /// before it is done), done when its tasks are, and paying its rewards then.
    /// </summary>
    public class Quest
    {
        public int Id;
        public string Name;
        public string Description;
        public SpritePath Thumbnail;
        public QuestGiverInfo QuestGiverInfo;
        // Set for a quest of a serial quest: the serial quest and the quest's place in it, from 1.
        public SerialQuestInfo SerialQuestInfo;

        [XmlArray("Requirements")]
        [XmlArrayItem("Requirement")]
        public List<Requirement> Requirements = new List<Requirement>();

        [XmlArray("Tasks")]
        [XmlArrayItem("Task")]
        public List<TaskInfo> Tasks = new List<TaskInfo>();

        [XmlArray("Rewards")]
        [XmlArrayItem("Reward")]
        public List<RewardData> Rewards = new List<RewardData>();

        // Done and its rewards paid.
        [XmlIgnore]
        public bool isAccepted;

        public bool IsSerialQuest
        {
            get { return SerialQuestInfo != null && SerialQuestInfo.Id > 0; }
        }
    }

    public class SerialQuestInfo
    {
        public int Id;
        public int Index;
    }

    [XmlRoot("QuestCollection")]
    public class QuestCollection
    {
        [XmlElement("Quest")]
        public List<Quest> QuestList = new List<Quest>();

        public Quest FindQuestById(int id)
        {
            return QuestList.Find(q => q.Id == id);
        }
    }
}
