/*
 * Forms the root of the SkillItems XML. After deserialisation, PostRead must run to index the
 * items in a dictionary keyed by DecorationId. Lookups by decoration id go through that
 * dictionary, while GetSkillItemById scans the list by Id.
 */
using FluxCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("SkillItems")]
public class SkillItemCollection : IXMLCollection
{
    [JsonIgnore]
    [XmlIgnore]
    private readonly Dictionary<int, SkillItem> skillItemDictById = new Dictionary<int, SkillItem>();

    [XmlElement("SkillItem")]
    public List<SkillItem> SkillItemList = new List<SkillItem>();

    public void PostRead()
    {
        foreach (var item in SkillItemList)
        {
            try
            {
                // Dictionary.Add throws on a repeated DecorationId, so the first item is kept and
                // each repeat is only logged.
                skillItemDictById.Add(item.DecorationId, item);
            }
            catch (Exception)
            {
                LogManager.Instance.logError(FluxUtils.stringArrayToString("Same Key :", item.DecorationId.ToString()), LogPriority.Normal, "SkillItemCollection", "PostRead", null);
            }
        }
    }

    public SkillItem GetSkillItemById(int skillItemId)
    {
        return SkillItemList.Find(s => s.Id == skillItemId);
    }

    public SkillItem GetSkillItemsByDecorationId(int decorationId)
    {
        // Returns null for an unknown id, and for every id before PostRead has run.
        return skillItemDictById.ContainsKey(decorationId) ? skillItemDictById[decorationId] : null;
    }

    public bool IsSkillItem(int decorationId)
    {
        return GetSkillItemsByDecorationId(decorationId) != null;
    }
}
