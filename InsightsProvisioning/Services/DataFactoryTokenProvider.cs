/*
 * Fetches a new OAuth client-credentials token on every call and returns it as a Bearer header.
 * The Data Factory management client asks for this header through TokenCredentials, as wired in
 * Startup. Nothing is cached, so each request to the management API also costs one token request.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Rest;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace InsightsProvisioning.Services
{
    /// <summary>
    /// Bearer tokens for the Data Factory management API, taken with the client credentials of the service
    /// (DataFactory:clientId, DataFactory:clientSecret) from DataFactory:tokenUrl for DataFactory:scope
    /// </summary>
    public class DataFactoryTokenProvider : ITokenProvider
    {
        private readonly IConfiguration _configuration;
        private readonly IHttpClientFactory _httpClientFactory;

        public DataFactoryTokenProvider(IConfiguration configuration, IHttpClientFactory httpClientFactory)
        {
            _configuration = configuration;
            _httpClientFactory = httpClientFactory;
        }

        public async Task<AuthenticationHeaderValue> GetAuthenticationHeaderAsync(CancellationToken cancellationToken)
        {
            var request = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "client_credentials",
                ["client_id"] = _configuration["DataFactory:clientId"],
                ["client_secret"] = _configuration["DataFactory:clientSecret"],
                ["scope"] = _configuration["DataFactory:scope"],
            });
            using var response = await _httpClientFactory.CreateClient().PostAsync(_configuration["DataFactory:tokenUrl"], request, cancellationToken);
            // A non-success reply throws HttpRequestException before the body is parsed.
            response.EnsureSuccessStatusCode();
            // A body without access_token gives a null token, and the header is then 'Bearer' with
            // no parameter.
            var token = JObject.Parse(await response.Content.ReadAsStringAsync(cancellationToken))["access_token"];
            return new AuthenticationHeaderValue("Bearer", (string)token);
        }
    }
}
