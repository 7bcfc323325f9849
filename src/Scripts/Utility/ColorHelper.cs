using UnityEngine;

/// <summary>
/// Colours written as hex codes, as the designers give them ("581F1F", "#AD1010", "1E7A09FF").
/// </summary>
public static class ColorHelper
{
    /// <summary>The colour of a hex code RRGGBB or RRGGBBAA (with or without '#'); white, logged, for a code that is not one.</summary>
    public static Color HexStrToColor(string hex)
    {
        Color color;
        string code = string.IsNullOrEmpty(hex) ? string.Empty : hex.Trim();
        if (!ColorUtility.TryParseHtmlString(code.StartsWith("#") ? code : "#" + code, out color))
        {
            FluxCore.SingletonComponent<LogManager>.Instance.logError("Not a hex colour: " + hex, FluxCore.LogPriority.High, "ColorHelper", "HexStrToColor");
            return Color.white;
        }
        return color;
    }
}
