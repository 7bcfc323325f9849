/// <summary>
/// What the friend list shows of another player's "Common" document.
/// </summary>
public static class FluxCommonDataExtensions
{
    // A player's home value: the decoration value of the rooms.
    public static int GetHomeValue(this FluxCommonData commonData)
    {
        return commonData.DecorationValue;
    }
}
