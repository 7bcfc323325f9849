using UnityEngine;

namespace com.calnero.localization.ui
{
    public static class ColorExtensions
    {
        /// <summary>
        /// The colour as NGUI's hex colour code, RRGGBB (as in "[RRGGBB]text").
        /// </summary>
        public static string GetHex(this Color color)
        {
            Color32 color32 = color;
            // Alpha is left out. For example, (1, 0.5, 0) gives FF8000.
            return color32.r.ToString("X2") + color32.g.ToString("X2") + color32.b.ToString("X2");
        }
    }
}
