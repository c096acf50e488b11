/*
 * Reads deployment flags from two sources: two process environment variables, and two feature
 * switches under FeatureManagement in an IConfiguration. It also keeps a static configuration that
 * SetConfiguration replaces.
 */
using Microsoft.Extensions.Configuration;
using System;

namespace Common.Util
{
    public static class CloudUtils
    {
        /// <summary>
        /// Stays null until SetConfiguration is called, and each call overwrites the previous
        /// value.
        /// </summary>
        public static IConfiguration Configuration { get; private set; }

        public static void SetConfiguration(IConfiguration config)
        {
            Configuration = config;
        }

        public static bool IsLocal()
        {
            string val = Environment.GetEnvironmentVariable("IsLocal");
            // The comparison ignores case, so "true" and "TRUE" both count, and an unset variable
            // gives null and so false.
            return "True".Equals(val, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsServiceFabric()
        {
            string val = Environment.GetEnvironmentVariable("IsServiceFabric");
            return string.Equals("true", val, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsServiceFabric(this IConfiguration config)
        {
            string val = config["FeatureManagement:ServiceFabric"];
            // A missing key gives null, which Convert.ToBoolean turns into false, and text such as
            // "yes" falls back to false.
            return ConfigParser.ToBooleanWithDefault(val, false);
        }

        public static bool IsMsi(this IConfiguration config)
        {
            string val = config["FeatureManagement:Msi"];
            return ConfigParser.ToBooleanWithDefault(val, false);
        }

    }
}
