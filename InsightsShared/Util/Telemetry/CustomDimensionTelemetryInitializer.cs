/*
 * Copies tags from the current Activity and each of its ancestors onto request telemetry as custom
 * properties, and leaves other telemetry unchanged.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;

namespace Util.Telemetry
{
    public class CustomDimensionTelemetryInitializer : ITelemetryInitializer
    {
        public void Initialize(ITelemetry telemetry)
        {
            if (!(telemetry is RequestTelemetry requestTelemetry)) return;

            for (var activity = Activity.Current; activity != null; activity = activity.Parent)
            {
                foreach (KeyValuePair<string, string> item in activity.Tags)
                {
                    // The walk runs from the innermost activity outward, so a child tag beats a
                    // parent tag with the same key, and properties already set are kept.
                    if (!telemetry.Context.Properties.ContainsKey(item.Key)) telemetry.Context.Properties.Add(item.Key, item.Value);
                }
            }
        }
    }
}
