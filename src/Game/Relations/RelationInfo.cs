using UnityEngine;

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

    // How far the points of the type have come toward the type's highest level (0 to 1).
    public float GetProgressForType(RelationType type)
    {
        int limit = ManagerBase<VisitManager>.Instance.GetRelationLevelLimit(type);
        return limit > 0 ? Mathf.Clamp01((float)GetValueForType(type) / limit) : 0f;
    }
}
