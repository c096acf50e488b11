/*
 * Calls the identity server's client API: fetch one client by id, list all, create with POST,
 * replace with PUT and remove with DELETE, plus a GET of the login page settings. Every call goes
 * through the shared request handler, so authentication, base URL and the mapping of status codes
 * to exceptions are the same for all of them. Calls whose response body is not needed return
 * EmptyResponse.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UiPath.Insights.Setup.ServiceAccess.Dto;

namespace UiPath.Insights.Setup.ServiceAccess.Service
{
    public class ClientService
    {
        private readonly HttpRequestHandler _httpRequestHandler;

        public ClientService(HttpRequestHandler HttpRequestHandler)
        {
            _httpRequestHandler = HttpRequestHandler;
        }

        /// <summary>
        /// A missing client comes back as HttpException with status NotFound rather than as null.
        /// </summary>
        public Task<Client> GetClientByClientIdAsync(string clientId, CancellationToken cancellationToken = default)
        {
            var url = $"api/Client/{clientId}";
            return _httpRequestHandler.GetResponse<Client>(url, RestSharp.Method.GET, cancellationToken);
        }
        public Task<List<Client>> GetClientsAsync(CancellationToken cancellationToken = default)
        {
            return _httpRequestHandler.GetResponse<List<Client>>("api/Client", RestSharp.Method.GET, cancellationToken);
        }

        public Task<EmptyResponse> CreateClientAsync(CreateClientCommand createClientCommand, CancellationToken cancellationToken = default)
        {
            return _httpRequestHandler.GetResponse<EmptyResponse>("api/Client", RestSharp.Method.POST, createClientCommand, cancellationToken);
        }
        /// <summary>
        /// Sends the full command as the client's new definition, addressed by clientId in the
        /// path.
        /// </summary>
        public Task<EmptyResponse> UpdateClientAsync(string clientId, CreateClientCommand updateClientCommand, CancellationToken cancellationToken = default)
        {
            var url = $"api/Client/{clientId}";
            return _httpRequestHandler.GetResponse<EmptyResponse>(url, RestSharp.Method.PUT, updateClientCommand, cancellationToken);
        }

        public Task<EmptyResponse> DeleteClientAsync(string clientId, CancellationToken cancellationToken = default)
        {
            var url = $"api/Client/{clientId}";
            return _httpRequestHandler.GetResponse<EmptyResponse>(url, RestSharp.Method.DELETE, cancellationToken);
        }

        public Task<LoginInfo> LoginAsync(CancellationToken cancellationToken = default)
        {
            return _httpRequestHandler.GetResponse<LoginInfo>("api/Account/Login", RestSharp.Method.GET, cancellationToken);
        }
    }

}
