/// <summary>
/// One of the player's scores (energy, decoration value, style points, home value) and its current value.
/// </summary>
public class ScoreBase
{
    public ScoreType Type;
    public int CurrentValue;

    public ScoreBase(ScoreType type, int currentValue)
    {
        Type = type;
        CurrentValue = currentValue;
    }
}
