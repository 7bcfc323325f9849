using System;

namespace MiniGames.BasketBall.XML
{
    /// <summary>
    /// The basketball's rules as read from its settings XML.
    /// </summary>
    [Serializable]
    public class Setting : ISetting
    {
        public float gameTime { get; set; }
        public int basketPoint { get; set; }
        public int flawlessBonus { get; set; }
        public float basketTime { get; set; }
        public int missPenalty { get; set; }
    }
}
