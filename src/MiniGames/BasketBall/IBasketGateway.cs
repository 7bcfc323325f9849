namespace MiniGames.BasketBall
{
    /// <summary>
    /// What the basketball game asks of the game that hosts it.
    /// </summary>
    public interface IBasketGateway : IMiniGameGateway<ISetting, IMiniGameScore>
    {
    }
}
