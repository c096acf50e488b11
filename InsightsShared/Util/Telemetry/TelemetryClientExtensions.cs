/*
 * Gives ITelemetryClient logger-style shortcuts, each calling TrackTrace with a fixed severity.
 */
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using System;

namespace Util.Telemetry
{
    public static class TelemetryClientExtensions
    {
        public static void LogError(this ITelemetryClient telemetry, string message)
        {
            telemetry.TrackTrace(message, SeverityLevel.Error);
        }

        public static void LogError(this ITelemetryClient telemetry, Exception ex, string message)
        {
            // The message is traced before the exception, so this produces two separate entries
            // and the message is not attached to the exception.
            telemetry.TrackTrace(message, SeverityLevel.Error);
            telemetry.TrackException(ex);
        }

        public static void LogWarn(this ITelemetryClient telemetry, string message)
        {
            telemetry.TrackTrace(message, SeverityLevel.Warning);
        }

        public static void LogInformation(this ITelemetryClient telemetry, string message)
        {
            telemetry.TrackTrace(message, SeverityLevel.Information);
        }
    }
}
