namespace MiniGames.BasketBall
{
    /// <summary>
    /// The basketball's rules: how long a round lasts, what a basket (and a clean one) is worth in points and seconds,
    /// and what a miss costs.
    /// </summary>
    public interface ISetting
    {
        float gameTime { get; }
        int basketPoint { get; }
        int flawlessBonus { get; }
        float basketTime { get; }
        int missPenalty { get; }
    }
}
