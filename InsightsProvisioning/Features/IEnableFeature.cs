/*
 * A named provisioning step that runs when a tenant instance is enabled.
 */
using InsightsProvisioning.Models;
using System.Threading.Tasks;

namespace InsightsProvisioning.Features
{
    public interface IEnableFeature
    {
        string GetName();

        Task EnableForTenantAsync(TenantInstance tenant);
    }
}
