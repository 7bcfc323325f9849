/// <summary>
/// The result of a finished mini-game round.
/// </summary>
public interface IMiniGameScore
{
    int score { get; }
}
