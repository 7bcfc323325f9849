/// <summary>
/// Told by the LevelManager when the player's level or experience changes: prefName is "Level" or "Experience".
/// </summary>
public interface ILevelSubscriber : ISubscriber
{
    void LevelRefreshed(string prefName, int oldValue, int newValue);
}
