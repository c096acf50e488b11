using System;
using System.Net.Http;
using System.Threading.Tasks;
using Provisioning;

namespace InsightsPortal.Provisioning
{
    /// <summary>
    /// Used where no provisioning service runs (cloud): every tenant that reaches the portal has Insights enabled.
    /// </summary>
    public class NoOpProvisioningClient : IProvisioningClient
    {
        /// <summary>A typed HTTP client of Startup; it sends nothing.</summary>
        public NoOpProvisioningClient(HttpClient httpClient)
        {
        }

        /// <summary>
        /// Always reports Enabled for any service type and tenant, echoing the inputs back. It
        /// makes no HTTP call and returns an already completed task.
        /// </summary>
        public Task<TenantServiceInstanceDto> TenantserviceinstancesGETAsync(string serviceType, Guid tenantId)
        {
            return Task.FromResult(new TenantServiceInstanceDto { TenantId = tenantId, ServiceType = serviceType, Status = ServiceInstanceStatus.Enabled });
        }
    }
}
