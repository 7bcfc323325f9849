/// <summary>
/// How an interaction moves the relation with a friend: the points it adds to (or, negative, takes from) one
/// relation type.
/// </summary>
public class RelationImpact
{
    public RelationType Type;
    public int Impact;
}
