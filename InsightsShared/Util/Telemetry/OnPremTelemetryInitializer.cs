/*
 * Runs for each telemetry item; an item with no role name gets a fixed role name and instance
 * "OnPrem", and an existing role name is kept.
 */
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.Extensibility;

namespace Util.Telemetry
{
    public class OnPremTelemetryInitializer : ITelemetryInitializer
    {
        public void Initialize(ITelemetry telemetry)
        {
            if (string.IsNullOrEmpty(telemetry.Context.Cloud.RoleName))
            {
                telemetry.Context.Cloud.RoleName = "UiPath.Insights";
                telemetry.Context.Cloud.RoleInstance = "OnPrem";
            }
        }
    }
}
