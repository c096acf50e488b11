/*
 * Parses configuration text as a boolean with a fallback for unparsable text, though null gives
 * false rather than the default.
 */
using System;

namespace Common.Util
{
    public static class ConfigParser
    {
        public static bool ToBooleanWithDefault(string configValue, bool defaultVal)
        {
            try
            {
                return Convert.ToBoolean(configValue);
            }
            catch (FormatException)
            {
                return defaultVal;
            }
        }
    }
}
