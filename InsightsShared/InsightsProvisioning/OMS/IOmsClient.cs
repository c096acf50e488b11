/*
 * Declares two OMS operations: setting a tenant service's status and reading that status back.
 */
using System;
using System.Threading.Tasks;

namespace InsightsProvisioning.OMS
{
    public interface IOmsClient
    {
        Task UpdateServiceStatus(Guid organizationId, Guid tenantId, string serviceType, string status, string routingAdress);
        Task<ServiceStatus> GetTenantServiceStatusAsync(Guid organizationId, Guid tenantId, string serviceName);
    }

}
