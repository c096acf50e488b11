/*
 * Sets up Serilog to write to the Windows Application event log under a given source name, and
 * checks the registry for whether that source is registered. The sink is told not to manage the
 * source, so the source must already exist, and EventLogSourceExists reports that by reading the
 * registry only. Event IDs come from EventLogIdProvider.
 */
using System.Security.AccessControl;
using Microsoft.Win32;
using Serilog;
using Serilog.Events;
using Serilog.Sinks.EventLog;

namespace Util.Logging
{
    public class EventLogHelper
    {   
        /// <summary>
        /// Protected, so outside code cannot create instances; the members are static.
        /// </summary>
        protected EventLogHelper()
        {}
        
        public static bool EventLogSourceExists(string eventLogSourceName)
        {
            const string keyName = @"SYSTEM\CurrentControlSet\Services\EventLog\Application\";
            using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            // Opens read-only on the 64-bit registry view; a missing source key gives null, and so
            // false.
            using var subKey = baseKey.OpenSubKey(keyName + eventLogSourceName, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ReadKey);
            return subKey != null;
        }

        public static void ConfigureSerilogLogger(LoggerConfiguration serilogLogger, string eventLogSourceName, string minLogLevel)
        {
            LogEventLevel minimumLevel;
            // Matching is exact and case-sensitive, so null, "error" or any other text falls to
            // Information.
            switch (minLogLevel)
            {
                case "Error":
                    minimumLevel = Serilog.Events.LogEventLevel.Error;
                    break;
                case "Warning":
                    minimumLevel = Serilog.Events.LogEventLevel.Warning;
                    break;
                default:
                    minimumLevel = Serilog.Events.LogEventLevel.Information;
                    break;
            }

            serilogLogger
                .Enrich.WithProperty("AppName", eventLogSourceName)
                .Destructure.ToMaximumDepth(6)
                .WriteTo.EventLog(
                    eventLogSourceName,
                    manageEventSource: false,
                    restrictedToMinimumLevel: minimumLevel,
                    eventIdProvider: new EventLogIdProvider());
        }   
    }


}
