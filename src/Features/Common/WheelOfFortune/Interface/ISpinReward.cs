/*
 * Defines a wheel slice as a weighted reward keyed by SpinType, together with the atlas and sprite
 * that draw it.
 */
namespace MiniGames.WheelOfFortune
{
    public interface ISpinReward : IWeightedReward<SpinType>
    {
        string atlasName { get; }
        object reward { get; }
        string spriteName { get; }
    }

    public enum SpinType
    {
        /// <summary>
        /// The XmlEnum names fix the text XmlSerializer reads and writes for each value.
        /// </summary>
        [System.Xml.Serialization.XmlEnum(Name = "None")] None,
        [System.Xml.Serialization.XmlEnum(Name = "Free")] Free,
        [System.Xml.Serialization.XmlEnum(Name = "Hard")] Hard,
    }
}
