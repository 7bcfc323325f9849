/*
 * XML-loaded quest giver definitions, each holding an id and lists of animation and item names.
 * GetQuestGiver returns the first entry with a matching id, or null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

public class QuestGiver
{
    public int Id;

    public List<String> Animations = new List<String>();
    public List<String> CustomizableItems = new List<String>();
}

[XmlRoot("QuestGiverCollection")]
public class QuestGiverCollection
{
    [XmlElement("QuestGiver")]
    public List<QuestGiver> QuestGiverList = new List<QuestGiver>();

    public QuestGiver GetQuestGiver(int qvId)
    {
        return QuestGiverList.Find(q => q.Id == qvId);
    }
}
