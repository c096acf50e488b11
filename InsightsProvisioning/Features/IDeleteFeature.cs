/*
 * A named provisioning step that runs when a tenant instance is deleted.
 */
using InsightsProvisioning.Models;
using System.Threading.Tasks;

namespace InsightsProvisioning.Features
{
    public interface IDeleteFeature
    {
        string GetName();

        Task DeleteForTenantAsync(TenantInstance tenant);
    }
}
