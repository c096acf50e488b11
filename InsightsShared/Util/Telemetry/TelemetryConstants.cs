/*
 * Holds property names and the default operation type shared by telemetry code, and maps
 * Application Insights severity levels to Microsoft.Extensions.Logging levels.
 */
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.Extensions.Logging;

namespace Util.Telemetry
{
    public static class TelemetryConstants
    {
        public static string OrganizationId = "organizationId";

        public static string TenantId = "tenantId";

        public static string UserId = "userId";

        /// <summary>
        /// This must be const because it serves as a default parameter value in ITelemetryClient
        /// and AppInsightsTelemetryClient.
        /// </summary>
        public const string DefaultOperationType = "local";

        public static LogLevel ConvertToLogLevel(SeverityLevel level)
        {
            switch (level)
            {
                case SeverityLevel.Critical:
                    return LogLevel.Critical;
                case SeverityLevel.Error:
                    return LogLevel.Error;
                case SeverityLevel.Information:
                    return LogLevel.Information;
                case SeverityLevel.Warning:
                    return LogLevel.Warning;
                case SeverityLevel.Verbose:
                    // Verbose maps to Trace, the lowest logging level, and any value outside the
                    // five named levels falls through to None.
                    return LogLevel.Trace;
                default:
                    return LogLevel.None;
            }
        }
    }
}
