/// <summary>
/// A screen told by the ScoreManager when one of the player's scores changes.
/// </summary>
public interface IScoreSubscriber : ISubscriber
{
    void ScoreRefreshed(ScoreBase score);
}
