namespace MiniGames
{
    /// <summary>
    /// What the fruit cutter asks of the game that hosts it.
    /// </summary>
    public interface ICutterGateway : IMiniGameGateway<FruitCutter.ISetting, IMiniGameScore>
    {
    }
}
