/*
 * Reads one Orchestrator setting by key. GetByIdAsync builds an OData key route with optional
 * $expand and $select options. It hands that route, with BaseUrl and the injected HttpClient, to
 * OrchestratorHttp.SendAsync, which returns the typed result.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace OrchestratorCommon.Orchestrator
{
    public interface ISettingsClient
    {
        /// <summary>Gets a setting for the current tenant (OData GET odata/Settings('key')).</summary>
        Task<ODataValueOfString> GetByIdAsync(string key, string expand = null, string select = null, CancellationToken cancellationToken = default);
    }

    public class SettingsClient : ISettingsClient
    {
        private readonly HttpClient _httpClient;

        public SettingsClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Must be set before GetByIdAsync is called; it is passed to SendAsync unchecked.
        /// </summary>
        public string BaseUrl { get; set; }

        public Task<ODataValueOfString> GetByIdAsync(string key, string expand = null, string select = null, CancellationToken cancellationToken = default)
        {
            // The method is not async, so a null key throws at the call itself rather than inside
            // the returned task.
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // Uri.EscapeDataString percent-encodes the key, so a key with a space goes into the
            // route as %20.
            var route = "odata/Settings('" + Uri.EscapeDataString(key) + "')" + OrchestratorHttp.Query(("$expand", expand), ("$select", select));
            return OrchestratorHttp.SendAsync<ODataValueOfString>(_httpClient, HttpMethod.Get, BaseUrl, route, null, cancellationToken);
        }
    }
}
