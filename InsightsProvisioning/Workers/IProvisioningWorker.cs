using InsightsProvisioning.Models;
using System;
using System.Threading.Tasks;

namespace InsightsProvisioning.Workers
{
    /// <summary>
    /// Runs the features of a tenant instance for its requested status
    /// </summary>
    public interface IProvisioningWorker
    {
        Task ExecuteAsync(TenantInstance tenantInstance);

        /// <summary>
        /// In BaseProvisioningWorker the predicate runs in memory over every stored instance.
        /// </summary>
        Task RerunTasks(Func<TenantInstance, bool> predicate);
    }
}
