using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace OrchestratorCommon.Orchestrator
{
    /// <summary>
    /// The generated IRolesClient (IRolesClient.cs, beside it) over
    /// HTTP. Only GetAsync is called (by the user migration tool); the other calls are not supported.
    /// </summary>
    public class RolesClient : IRolesClient
    {
        /// <summary>
        /// The HttpClient comes from the caller, which owns its lifetime; this class never disposes
        /// it.
        /// </summary>
        private readonly HttpClient _httpClient;

        public RolesClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public string BaseUrl { get; set; }

        public Task<ODataValueOfIEnumerableOfRoleDto> GetAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, CancellationToken cancellationToken = default)
        {
            // Each OData option is handed to OrchestratorHttp.Query by its $ name, in the order
            // the parameters are declared.
            var query = OrchestratorHttp.Query(("$expand", expand), ("$filter", filter), ("$select", select), ("$orderby", orderby), ("$top", top), ("$skip", skip), ("$count", count));
            return OrchestratorHttp.SendAsync<ODataValueOfIEnumerableOfRoleDto>(_httpClient, HttpMethod.Get, BaseUrl, "odata/Roles" + query, null, cancellationToken);
        }

        /// <summary>
        /// These members throw on the call itself instead of returning a faulted Task, so the
        /// exception surfaces before any await.
        /// </summary>
        public Task<RoleDto> PostAsync(RoleDto body = null, CancellationToken cancellationToken = default) => throw new NotSupportedException();

        public Task<RoleDto> GetByIdAsync(int key, string expand = null, string select = null, CancellationToken cancellationToken = default) => throw new NotSupportedException();

        public Task<RoleDto> PutByIdAsync(int key, RoleDto body = null, CancellationToken cancellationToken = default) => throw new NotSupportedException();

        public Task DeleteByIdAsync(int key, CancellationToken cancellationToken = default) => throw new NotSupportedException();

        public Task SetUsersByIdAsync(int key, RolesSetUsersParameters body = null, CancellationToken cancellationToken = default) => throw new NotSupportedException();

        public Task<ODataValueOfIEnumerableOfInt64> GetUserIdsForRoleByKeyAsync(int key, string expand = null, string filter = null, string select = null, string orderby = null, bool? count = null, CancellationToken cancellationToken = default) => throw new NotSupportedException();

        public Task<ODataValueOfIEnumerableOfUserDto> GetUsersForRoleByKeyAsync(int key, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    }
}
