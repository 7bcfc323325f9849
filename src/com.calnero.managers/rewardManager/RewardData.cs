namespace com.calnero.managers.rewardManager
{
    /// <summary>
    /// A reward: its Type (a RewardType value of the game), the thing of that type it gives (SubType: an item, skill
    /// or need id) and how much of it (Value).
    /// </summary>
    public class RewardData
    {
        public int Type;
        public int SubType;
        public int Value;

        public RewardData()
        {
        }

        public RewardData(int type, int subType, int value)
        {
            Type = type;
            SubType = subType;
            Value = value;
        }
    }
}
