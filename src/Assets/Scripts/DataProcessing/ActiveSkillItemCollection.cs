/*
 * Serialises the player's active skill items as an XML list and finds them by linear search on
 * decoration id or generated id, returning the first match or null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class ActiveSkillItemCollection
{
    [XmlArray("ActiveSkillItems")]
    [XmlArrayItem("ActiveSkillItem")]
    public List<ActiveSkillItem> ActiveSkillItemList = new List<ActiveSkillItem>();

    public ActiveSkillItem GetActiveSkillItemByDecorationId(int decorationId)
    {
        return ActiveSkillItemList.Find(s => s.DecorationId == decorationId);
    }

    public ActiveSkillItem GetActiveSkillItemByGeneratedId(int generatedId)
    {
        return ActiveSkillItemList.Find(s => s.GeneratedId == generatedId);
    }
}
