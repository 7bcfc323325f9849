/// <summary>
/// A level of a relation type: reached once the points of its type come to Target.
/// </summary>
public class RelationLevel
{
    public int Id;
    public RelationType Type;
    public int Level;
    public int Target;
    // Localization key of the level's title.
    public string Title;
}
