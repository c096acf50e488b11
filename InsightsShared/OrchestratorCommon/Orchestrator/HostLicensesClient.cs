using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace OrchestratorCommon.Orchestrator
{
    public interface IHostLicensesClient
    {
        /// <summary>Gets the host licence of a tenant (OData GET odata/HostLicenses/UiPath.Server.Configuration.OData.GetTenantLicense(tenantId=n)).</summary>
        Task<LicenseDto> GetTenantLicenseByTenantidAsync(int tenantId, string expand = null, string select = null, CancellationToken cancellationToken = default);
    }

    public class HostLicensesClient : IHostLicensesClient
    {
        private readonly HttpClient _httpClient;

        public HostLicensesClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public string BaseUrl { get; set; }

        /// <summary>
        /// expand and select are sent as the $expand and $select query options.
        /// </summary>
        public Task<LicenseDto> GetTenantLicenseByTenantidAsync(int tenantId, string expand = null, string select = null, CancellationToken cancellationToken = default)
        {
            // The int tenant id goes straight into the OData function call; tenantId 7 yields
            // "...GetTenantLicense(tenantId=7)" followed by the query.
            var route = "odata/HostLicenses/UiPath.Server.Configuration.OData.GetTenantLicense(tenantId=" + tenantId + ")" + OrchestratorHttp.Query(("$expand", expand), ("$select", select));
            return OrchestratorHttp.SendAsync<LicenseDto>(_httpClient, HttpMethod.Get, BaseUrl, route, null, cancellationToken);
        }
    }
}
