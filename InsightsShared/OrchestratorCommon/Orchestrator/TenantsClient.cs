/*
 * Lists the Orchestrator host's tenants. GetAsync turns each optional OData option into a name and
 * value pair and appends the OrchestratorHttp.Query result to the odata/Tenants route. It then
 * sends a GET through OrchestratorHttp.SendAsync with BaseUrl and the injected HttpClient.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace OrchestratorCommon.Orchestrator
{
    public interface ITenantsClient
    {
        /// <summary>Gets the tenants of the Orchestrator host (OData GET odata/Tenants).</summary>
        Task<ODataValueOfIEnumerableOfTenantDto> GetAsync(string expand = null, string apply = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, CancellationToken cancellationToken = default);
    }

    public class TenantsClient : ITenantsClient
    {
        private readonly HttpClient _httpClient;

        public TenantsClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Read on every GetAsync call and passed on as it is, so it must be set before the first
        /// request.
        /// </summary>
        public string BaseUrl { get; set; }

        public Task<ODataValueOfIEnumerableOfTenantDto> GetAsync(string expand = null, string apply = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, CancellationToken cancellationToken = default)
        {
            // The eight pairs use the OData system option names with their $ prefix. Top, skip and
            // count stay nullable, so Query receives null for an option that was not given, rather
            // than 0 or false.
            var query = OrchestratorHttp.Query(("$expand", expand), ("$apply", apply), ("$filter", filter), ("$select", select), ("$orderby", orderby), ("$top", top), ("$skip", skip), ("$count", count));
            return OrchestratorHttp.SendAsync<ODataValueOfIEnumerableOfTenantDto>(_httpClient, HttpMethod.Get, BaseUrl, "odata/Tenants" + query, null, cancellationToken);
        }
    }
}
