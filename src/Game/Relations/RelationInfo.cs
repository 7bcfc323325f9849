/// <summary>
/// The relation with one friend: the current type and level, the points of each type and, per type, the highest
/// level whose rewards were paid.
/// </summary>
public class RelationInfo
{
    public RelationType RelationType = RelationType.Acquiantance;
    public int RelationLevel;
    public int FriendPoint;
    public int EnemyPoint;
    public int RomancePoint;
    public int FriendMaxReached;
    public int EnemyMaxReached;
    public int RomanceMaxReached;

    // The points of the type (an acquaintance has none of its own).
    public int GetValueForType(RelationType type)
    {
        switch (type)
        {
            case RelationType.Friend:
                return FriendPoint;
            case RelationType.Enemy:
                return EnemyPoint;
            case RelationType.Romance:
                return RomancePoint;
            default:
                return 0;
        }
    }
}
