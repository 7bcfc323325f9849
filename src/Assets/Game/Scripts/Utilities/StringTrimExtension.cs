/*
 * Adds extension methods that strip one occurrence of a given string from the start or the end of
 * a string, and return the input unchanged when it does not match.
 */
using System;

public static class StringTrimExtension {
    public static String TrimStart(this String value, String toTrim)
    {
        if (value.StartsWith(toTrim))
        {
            int length = toTrim.Length;
            return value.Substring(length);
        }

        return value;
    }

    public static String TrimEnd(this String value, String toTrim)
    {
        if (value.EndsWith(toTrim))
        {
            int length = toTrim.Length;
            return value.Substring(0, value.Length - length);
        }

        return value;
    }
}
