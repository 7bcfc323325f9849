using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.requirements;
using com.calnero.xml;

/// <summary>
/// Something the player's character does with a visited friend (Xml/Interactions.xml): its name and thumbnail, the
/// relation type it belongs to and the level of that type it needs (Requirements: a RelationLevel requirement names
/// the level's id), the action both characters play and what it costs and gives (ActionParameter), and how it moves
/// the relation with the friend (RelationImpacts).
/// </summary>
public class Interaction
{
    public int Id;

    // Localization key of the interaction's name.
    public string Name;

    public SpritePath Thumbnail;

    public RelationType RelationType;

    // The level of RelationType the interaction is unlocked at (0: open to every friend).
    public int RequiredRelationLevel;

    [XmlArray("Requirements"), XmlArrayItem("Requirement")]
    public List<Requirement> Requirements = new List<Requirement>();

    [XmlArray("RelationImpacts"), XmlArrayItem("RelationImpact")]
    public List<RelationImpact> RelationImpacts = new List<RelationImpact>();

    public ActionParameter ActionParameter = new ActionParameter();

    /// <summary>
    /// The animation the interaction's action plays on the given character (the player's or the friend's), or null.
    /// </summary>
    public AnimationInfo GetAnimationForType(AnimationType type)
    {
        IngameAction action = ActionParameter.Action;
        return action != null ? action.GetAnimationInfo(type) : null;
    }
}
