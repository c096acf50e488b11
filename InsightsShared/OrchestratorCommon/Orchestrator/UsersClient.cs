/*
 * Lists the Orchestrator users of the current tenant. GetAsync packs seven optional OData options
 * into a query through OrchestratorHttp.Query and appends it to odata/Users. It then sends a GET
 * with BaseUrl and the injected HttpClient.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace OrchestratorCommon.Orchestrator
{
    public interface IUsersClient
    {
        /// <summary>Gets the users of the current tenant (OData GET odata/Users).</summary>
        Task<ODataValueOfIEnumerableOfUserDto> GetAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, CancellationToken cancellationToken = default);
    }

    public class UsersClient : IUsersClient
    {
        private readonly HttpClient _httpClient;

        public UsersClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Must be set before GetAsync is called; it goes to SendAsync unchecked.
        /// </summary>
        public string BaseUrl { get; set; }

        public Task<ODataValueOfIEnumerableOfUserDto> GetAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, CancellationToken cancellationToken = default)
        {
            // Unlike TenantsClient.GetAsync, there is no $apply pair, so users cannot be grouped
            // or aggregated through this method.
            var query = OrchestratorHttp.Query(("$expand", expand), ("$filter", filter), ("$select", select), ("$orderby", orderby), ("$top", top), ("$skip", skip), ("$count", count));
            return OrchestratorHttp.SendAsync<ODataValueOfIEnumerableOfUserDto>(_httpClient, HttpMethod.Get, BaseUrl, "odata/Users" + query, null, cancellationToken);
        }
    }
}
