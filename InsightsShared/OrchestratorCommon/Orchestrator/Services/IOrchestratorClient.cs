/*
 * Declares Orchestrator lookups: tenant timezone, id and name, a host licence keyed by the int
 * that GetOrchTenantIdAsync returns, and two Orchestrator URL builders.
 */
using System;
using System.Threading.Tasks;

namespace OrchestratorCommon.Orchestrator.Services
{
    public interface IOrchestratorClient
    {
        Task<string> GetTimezoneAsync(string url, string tenantKey);

        Task<int> GetOrchTenantIdAsync(string url, Guid tenantId);

        Task<string> GetOrchTenantNameAsync(string url, Guid tenantId);

        Task<LicenseDto> GetHostLicenseAsync(string url, int orchTenantId);

        string GetMsiOrchestratorUrl();

        string GetCrpaOrchestratorUrl(string organizationName, string tenantName);
    }
}
