/*
 * Reads and creates API resources on the identity server through the shared request handler, using
 * paths relative to its base URL. A lookup that finds nothing fails with an HttpException whose
 * status is NotFound, which callers treat as absent. ApiResource is the shape the lookup is
 * deserialized into.
 */
using RestSharp;
using System.Threading;
using System.Threading.Tasks;

namespace UiPath.Insights.Setup.ServiceAccess.Service
{
    public class ApiResourceService
    {
        private readonly HttpRequestHandler _httpRequestHandler;

        public ApiResourceService(HttpRequestHandler httpRequestHandler)
        {
            _httpRequestHandler = httpRequestHandler;
        }

        public Task<ApiResource> GetApiResourceByNameAsync(string apiResourceName, CancellationToken cancellationToken = default)
        {
            // The name is inserted into the path without escaping.
            var url = $"api/ApiResource/{apiResourceName}";
            return _httpRequestHandler.GetResponse<ApiResource>(url, Method.GET, cancellationToken);
        }
        public Task<EmptyResponse> CreateApiResourceAsync(Dto.CreateApiResourceCommand createApiResourceCommand, CancellationToken cancellationToken = default)
        {
            return _httpRequestHandler.GetResponse<EmptyResponse>("api/ApiResource", Method.POST, createApiResourceCommand, cancellationToken);
        }
    }

    public class ApiResource
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool Enabled { get; set; }
    }
}
