namespace MiniGames.BasketBall
{
    /// <summary>
    /// Where a ball is: waiting to be thrown, flying, dropped to the ground, or through the hoop.
    /// </summary>
    public enum BallState
    {
        Ready,
        InAir,
        OnGround,
        InHole
    }
}
