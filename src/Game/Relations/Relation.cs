using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A relation type with its levels. A relation whose MaxRomance is set is left once the romance points reach it.
/// </summary>
public class Relation
{
    public RelationType Type;
    public int MaxRomance;

    [XmlArray("Levels")]
    [XmlArrayItem("RelationLevel")]
    public List<RelationLevel> Levels = new List<RelationLevel>();

    // The highest level whose target the points of this relation's type have reached, or null.
    public RelationLevel GetLevel(RelationInfo relationInfo)
    {
        int points = relationInfo.GetValueForType(Type);
        RelationLevel reached = null;
        foreach (RelationLevel level in Levels)
        {
            if (points >= level.Target && (reached == null || level.Target > reached.Target))
            {
                reached = level;
            }
        }
        return reached;
    }
}
