/*
 * Builds Orchestrator API clients for settings, tenants and host licenses, each on a new named
 * HttpClient from IHttpClientFactory. Every client takes its base URL from the caller and a
 * timeout from configuration. Only the settings client also carries the tenant header.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.Net.Http;
using Util.Telemetry;

namespace OrchestratorCommon.Orchestrator.Factory
{
    public class OrchClientFactory : IOrchClientFactory
    {
        private const int ORCH_CLIENT_TIMEOUT_IN_SECOND = 1;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IConfiguration _configuration;
        private readonly ITelemetryClient _telemetry;

        public OrchClientFactory(IHttpClientFactory httpClientFactory, IConfiguration configuration, ITelemetryClient telemetry)
        {
            _httpClientFactory = httpClientFactory;
            _configuration = configuration;
            _telemetry = telemetry;
        }

        public ISettingsClient GetSettingsClientAsync(string url, string tenantKey)
        {
            var httpClient = GetDefaultClient();
            var client = new SettingsClient(httpClient);
            // The header goes into this HttpClient's own default headers, so it is sent on every
            // request of this settings client and not on clients built by the other methods.
            httpClient.DefaultRequestHeaders.Add(Constants.GLOBAL_TENANT_HEADER_NAME, tenantKey);
            client.BaseUrl = url;
            return client;
        }

        public ITenantsClient GetTenantsClientAsync(string url)
        {
            var httpClient = GetDefaultClient();
            var client = new TenantsClient(httpClient);
            client.BaseUrl = url;
            return client;
        }        

        public IHostLicensesClient GetHostLicenseClientAsync(string url)
        {
            var httpClient = GetDefaultClient();
            var client = new HostLicensesClient(httpClient);
            client.BaseUrl = url;
            return client;
        }        

        private HttpClient GetDefaultClient()
        {
            var httpClient = _httpClientFactory.CreateClient(Constants.ORCHESTRATOR_CLIENT_NAME);
            // Reads Orch:timeoutInSeconds; for example, "5" gives a 5-second timeout. A missing
            // key or null configuration falls back to 1 second. A non-integer value makes
            // int.Parse throw FormatException, which escapes from every Get...ClientAsync call.
            var timeoutValue = _configuration?["Orch:timeoutInSeconds"] != null ? int.Parse(_configuration["Orch:timeoutInSeconds"]) : ORCH_CLIENT_TIMEOUT_IN_SECOND;
            httpClient.Timeout = TimeSpan.FromSeconds(timeoutValue);            
            return httpClient;
        }
    }
}
