namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The relation with a friend: its type and level, the points gathered and the highest levels reached.
    /// </summary>
    public class FluxRelationInfoData
    {
        public string RelationType;
        public int RelationLevel;
        public int FriendPoint;
        public int EnemyPoint;
        public int RomancePoint;
        public int FriendMaxReached;
        public int EnemyMaxReached;
        public int RomanceMaxReached;
    }
}
