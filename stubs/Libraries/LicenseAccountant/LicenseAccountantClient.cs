// Stand-in for the LicenseAccountant client package (not served by any registry): the user licence session call that
// 005's LicenseChecker makes, against the licence service's base URL. Written from its callers (005 Licensing, 007 Startup).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace LicenseAccountant
{
    public interface ILicenseAccountantConfiguration
    {
        string GetBaseUrl();
    }

    public class LicenseAccountantConfiguration : ILicenseAccountantConfiguration
    {
        private readonly string _baseUrl;

        public LicenseAccountantConfiguration(string baseUrl)
        {
            _baseUrl = baseUrl;
        }

        public string GetBaseUrl()
        {
            return _baseUrl;
        }
    }

    public interface ILicenseAccountantClient
    {
        /// <summary>Starts a licence session of a user for a service, asking for the given licence units.</summary>
        Task<UserLicenseResponse> StartUserSessionAsync(string accountId, string userId, string serviceName, RequestedLicenseUnits body);

        Task<UserLicenseResponse> StartUserSessionAsync(string accountId, string userId, string serviceName, RequestedLicenseUnits body, CancellationToken cancellationToken);
    }

    public class LicenseAccountantClient : ILicenseAccountantClient
    {
        private readonly ILicenseAccountantConfiguration _configuration;
        private readonly HttpClient _httpClient;

        public LicenseAccountantClient(ILicenseAccountantConfiguration configuration, HttpClient httpClient)
        {
            _configuration = configuration;
            _httpClient = httpClient;
        }

        /// <summary>
        /// Nothing in this stub reads ReadResponseAsString: the body is always read whole as a
        /// string and then deserialized. The public client reads it as a string only when this is
        /// true and otherwise deserializes from the stream.
        /// </summary>
        public bool ReadResponseAsString { get; set; }

        public Task<UserLicenseResponse> StartUserSessionAsync(string accountId, string userId, string serviceName, RequestedLicenseUnits body)
        {
            return StartUserSessionAsync(accountId, userId, serviceName, body, CancellationToken.None);
        }

        public async Task<UserLicenseResponse> StartUserSessionAsync(string accountId, string userId, string serviceName, RequestedLicenseUnits body, CancellationToken cancellationToken)
        {
            var url = $"{_configuration.GetBaseUrl()?.TrimEnd('/')}/api/account/{Uri.EscapeDataString(accountId)}/user/{Uri.EscapeDataString(userId)}/service/{Uri.EscapeDataString(serviceName)}/session";
            using var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            using var response = await _httpClient.PostAsync(url, content, cancellationToken).ConfigureAwait(false);
            var text = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new LicenseAccountantApiException($"The licence session was refused ({(int)response.StatusCode}).", (int)response.StatusCode, text);
            }

            return JsonConvert.DeserializeObject<UserLicenseResponse>(text);
        }
    }

    public class LicenseAccountantApiException : Exception
    {
        public LicenseAccountantApiException(string message, int statusCode, string response)
            : base($"{message}\n\nStatus: {statusCode}\nResponse: \n{response}")
        {
            StatusCode = statusCode;
            Response = response;
        }

        public int StatusCode { get; }

        public string Response { get; }
    }

    public class RequestedLicenseUnits
    {
        [JsonProperty("licenseUnits")]
        public List<string> LicenseUnits { get; set; }
    }

    public class UserLicenseResponse
    {
        /// <summary>A JWT whose "lu" claim names the licence unit granted.</summary>
        [JsonProperty("license_token")]
        public string License_token { get; set; }
    }
}
