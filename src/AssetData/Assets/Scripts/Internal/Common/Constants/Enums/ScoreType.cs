/// <summary>
/// Names the four score kinds: energy, decoration value, style points and home value.
/// </summary>
public enum ScoreType
{
    Energy,
    DecorationValue,
    StylePoint,
    HomeValue
}
