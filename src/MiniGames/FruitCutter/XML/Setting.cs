using System;

namespace MiniGames.FruitCutter.XML
{
    /// <summary>
    /// The fruit cutter's rules as read from its settings XML.
    /// </summary>
    [Serializable]
    public class Setting : ISetting
    {
        public float gameTime { get; set; }
        public int comboPoint { get; set; }
        public int comboThreshold { get; set; }
    }
}
