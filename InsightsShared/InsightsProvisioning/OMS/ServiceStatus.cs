/*
 * Lists the service states that OMS reports, read into TenantService.Status.
 */
namespace InsightsProvisioning.OMS
{
    public enum ServiceStatus
    {
        Enabled,
        Disabled,
        Updating,
        Failed,
        Creating,
        Provisioning
    }
}
