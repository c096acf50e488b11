/*
 * Implements ITelemetryClient over two sinks. Exceptions and traces go to the ILogger. Metrics and
 * operations go straight to the Application Insights TelemetryClient. Whether logged entries reach
 * Application Insights depends on how the logger is configured.
 */
using Common.Telemetry;

using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.Extensibility.Implementation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace Util.Telemetry
{
    public class AppInsightsTelemetryClient : ITelemetryClient
    {
        private readonly TelemetryClient appInsightsTelemetryClient;
        private readonly ILogger<ITelemetryClient> logger;

        public AppInsightsTelemetryClient(TelemetryClient telemetryClient, ILogger<ITelemetryClient> logger)
        {
            this.appInsightsTelemetryClient = telemetryClient;
            this.logger = logger;
        }

        public void TrackException(Exception exception)
        {
            // The message text is fixed, and the exception object carries the detail.
            logger.LogError(exception, "Logging Exception");
        }

        public void TrackTrace(string message, SeverityLevel level = SeverityLevel.Information)
        {
            // Severity is mapped through ConvertToLogLevel, so a level it does not name becomes
            // LogLevel.None.
            logger.Log(TelemetryConstants.ConvertToLogLevel(level), message);
        }

        public void TrackMetric(string name, double value)
        {
            // GetMetric aggregates values locally before sending, whereas the overload with
            // properties sends each value as its own item.
            appInsightsTelemetryClient.GetMetric(name).TrackValue(value);
        }

        public void TrackMetric(string name, double value, Dictionary<string, string> props)
        {
            appInsightsTelemetryClient.TrackMetric(name, value, props);
        }

        public IOperationHolder<T> StartOperation<T>(string operationName, string operationType = TelemetryConstants.DefaultOperationType) where T : OperationTelemetry, new()
        {
            var ret = appInsightsTelemetryClient.StartOperation<T>(operationName);
            // Only dependency operations carry a type, so for other operation kinds operationType
            // is ignored.
            var dependencyTelemetry = ret.Telemetry as DependencyTelemetry;
            if (dependencyTelemetry != null)
            {
                dependencyTelemetry.Type = operationType;
            }

            return ret;
        }
    }
}
