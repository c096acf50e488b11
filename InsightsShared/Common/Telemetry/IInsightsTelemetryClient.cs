/*
 * Declares the minimal telemetry contract of exceptions and severity-tagged traces, which
 * ITelemetryClient extends with metrics and operations.
 */
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.Extensibility.Implementation;
using System;

namespace Common.Telemetry
{
    public interface IInsightsTelemetryClient
    {
        void TrackException(Exception exception);

        /// <summary>
        /// Callers that omit the level report at Information.
        /// </summary>
        void TrackTrace(string message, SeverityLevel level = SeverityLevel.Information);
    }
}
