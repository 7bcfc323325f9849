namespace MiniGames.FruitCutter
{
    /// <summary>
    /// The fruit cutter's rules: how long a round lasts and what a combo of cuts in one swipe is worth.
    /// </summary>
    public interface ISetting
    {
        float gameTime { get; }
        int comboPoint { get; }
        int comboThreshold { get; }
    }
}
