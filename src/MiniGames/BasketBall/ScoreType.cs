namespace MiniGames.BasketBall
{
    /// <summary>
    /// How a shot changed the score: not at all, a basket, a basket that touched nothing but the net, or a miss.
    /// </summary>
    public enum ScoreType
    {
        None,
        Basket,
        Flawless,
        Miss
    }
}
