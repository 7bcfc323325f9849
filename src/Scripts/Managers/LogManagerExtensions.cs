using System.Collections.Generic;

/// <summary>
/// The game's own reason codes, set beside the framework's at start, by which LogManager names what the game logs.
/// </summary>
public static class LogManagerExtensions
{
    private static Dictionary<int, string> gosReasonCodes = new Dictionary<int, string>();

    public static void SetGosLogReasonCodes(Dictionary<int, string> reasonCodes)
    {
        gosReasonCodes = reasonCodes ?? new Dictionary<int, string>();
    }

    public static string GetGosReasonName(int reasonId)
    {
        string name;
        return gosReasonCodes.TryGetValue(reasonId, out name) ? name : null;
    }
}
