/*
 * A named provisioning step that runs when a tenant instance is disabled.
 */
using InsightsProvisioning.Models;
using System.Threading.Tasks;

namespace InsightsProvisioning.Features
{
    public interface IDisableFeature
    {
        string GetName();

        Task DisableForTenantAsync(TenantInstance tenant);
    }
}
