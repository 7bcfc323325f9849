using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The relation types and their levels (Xml/Relations.xml). The points of a type go up to the target of its
/// highest level.
/// </summary>
[XmlRoot("RelationCollection")]
public class RelationCollection
{
    [XmlElement("Relation")]
    public List<Relation> Relations = new List<Relation>();

    private Dictionary<RelationType, int> levelLimits;

    [XmlIgnore]
    public Dictionary<RelationType, int> LevelLimits
    {
        get
        {
            if (levelLimits == null)
            {
                levelLimits = new Dictionary<RelationType, int>();
                foreach (Relation relation in Relations)
                {
                    foreach (RelationLevel level in relation.Levels)
                    {
                        int limit;
                        levelLimits.TryGetValue(level.Type, out limit);
                        levelLimits[level.Type] = System.Math.Max(limit, level.Target);
                    }
                }
            }
            return levelLimits;
        }
    }

    public int GetLevelLimit(RelationType type)
    {
        int limit;
        LevelLimits.TryGetValue(type, out limit);
        return limit;
    }
}
