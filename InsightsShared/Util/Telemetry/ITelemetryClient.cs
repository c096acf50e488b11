/*
 * Extends the base telemetry contract with metrics and operation tracking, taking the default
 * operation type from TelemetryConstants.
 */
using Common.Telemetry;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.Extensibility.Implementation;
using System;
using System.Collections.Generic;

namespace Util.Telemetry
{
    public interface ITelemetryClient : IInsightsTelemetryClient
    {
        /// <summary>
        /// These redeclarations hide the inherited members, and one public method on an
        /// implementing class satisfies both interfaces.
        /// </summary>
        void TrackException(Exception exception);

        void TrackTrace(string message, SeverityLevel level = SeverityLevel.Information);

        void TrackMetric(string name, double value);

        void TrackMetric(string name, double value, Dictionary<string, string> props);

        /// <summary>
        /// In AppInsightsTelemetryClient the operation type is applied only when T is
        /// DependencyTelemetry.
        /// </summary>
        IOperationHolder<T> StartOperation<T>(string operationName, string operationType = TelemetryConstants.DefaultOperationType) where T : OperationTelemetry, new();
    }
}
