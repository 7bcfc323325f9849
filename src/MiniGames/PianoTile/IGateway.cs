namespace MiniGames.PianoTile
{
    /// <summary>
    /// What the piano tiles game asks of the game that hosts it.
    /// </summary>
    public interface IGateway : IMiniGameGateway<ISetting, IMiniGameScore>
    {
    }
}
