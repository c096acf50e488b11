/*
 * Starts a telemetry operation through ITelemetryClient and stamps it with the tenant's TenantId
 * and OrganizationId, so each tenant-scoped operation the workers open carries both IDs. The
 * caller owns the returned holder and ends the operation by disposing it.
 */
using InsightsProvisioning.Models;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.Extensibility.Implementation;
using Util.Telemetry;

namespace InsightsProvisioning.Telemetry
{
    public static class TelemetryClientExtension
    {
        public static IOperationHolder<T> StartOperation<T>(
            this ITelemetryClient telemetryClient, string operationName, TenantInstance tenant,
            string operationType = "local") where T : OperationTelemetry, new()
        {
            var operation = telemetryClient.StartOperation<T>(operationName, operationType);
            operation.Telemetry.Properties["TenantId"] = tenant.TenantId.ToString();
            operation.Telemetry.Properties["OrganizationId"] = tenant.OrganizationId.ToString();
            return operation;
        }
    }
}
