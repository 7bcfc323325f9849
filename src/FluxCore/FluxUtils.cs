using System.Text;

namespace FluxCore
{
    /// <summary>
    /// Small helpers of the framework. stringArrayToString joins its parts into one string in a single buffer, which is
    /// how the game builds its log and key strings.
    /// </summary>
    public static class FluxUtils
    {
        public static string stringArrayToString(this string[] parts)
        {
            return Join(parts);
        }

        public static string stringArrayToString(params object[] parts)
        {
            return Join(parts);
        }

        private static string Join(object[] parts)
        {
            if (parts == null)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < parts.Length; i++)
            {
                builder.Append(parts[i]);
            }
            return builder.ToString();
        }
    }
}
