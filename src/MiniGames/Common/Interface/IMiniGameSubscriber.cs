/// <summary>
/// Told by MiniGameManager when a mini-game's settings are loaded and it can be played.
/// </summary>
public interface IMiniGameSubscriber
{
    void MiniGameReady(Minigame name);
}
