using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.managers.rewardManager;
using com.calnero.xml;
using FluxCore.Adaptors;

namespace com.calnero.quests
{
    /// <summary>
    /// A series of quests done one after the other within Duration seconds from when the first is offered. Its
    /// rewards are paid when the last quest is done. Once its time is out its quests expire; for ExpirationDuration
    /// seconds more the player may still buy it for Price, after which it is lost.
    /// </summary>
    public class SerialQuest
    {
        public int Id;
        public string Name;
        public Currency Price;
        public int Duration;
        public int ExpirationDuration;

        // The ids of its quests, in order.
        [XmlArray("Quests")]
        [XmlArrayItem("QuestId")]
        public List<int> Quests = new List<int>();

        [XmlArray("Rewards")]
        [XmlArrayItem("Reward")]
        public List<RewardData> Rewards = new List<RewardData>();

        // Done (its last quest, or bought after expiring).
        [XmlIgnore]
        public bool isAccepted;

        // When its first quest was offered; null before.
        [XmlIgnore]
        public DateTime? StartDate;

        public bool IsStarted
        {
            get { return StartDate.HasValue; }
        }

        public DateTime EndDate
        {
            get { return StartDate.GetValueOrDefault(Timestamp.GetServerUtcDateTime()).AddSeconds(Duration); }
        }

        public bool IsExpired()
        {
            return IsStarted && !isAccepted && Timestamp.GetServerUtcDateTime() >= EndDate;
        }

        public bool IsRewardExpired()
        {
            return IsStarted && !isAccepted && Timestamp.GetServerUtcDateTime() >= EndDate.AddSeconds(ExpirationDuration);
        }

        public TimeSpan TimeLeftAfterExpiration()
        {
            TimeSpan left = EndDate.AddSeconds(ExpirationDuration) - Timestamp.GetServerUtcDateTime();
            return left > TimeSpan.Zero ? left : TimeSpan.Zero;
        }
    }

    [XmlRoot("SerialQuestCollection")]
    public class SerialQuestCollection
    {
        [XmlElement("SerialQuest")]
        public List<SerialQuest> SerialQuestList = new List<SerialQuest>();

        public SerialQuest FindSerialQuestById(int id)
        {
            return SerialQuestList.Find(s => s.Id == id);
        }
    }
}
