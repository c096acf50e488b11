/*
 * Reads one tenant's service instance from the provisioning service over HTTP. ProvisioningClient
 * builds the URL from the configured base address, the escaped service type and the tenant id,
 * then sends a GET through the injected HttpClient. A failed reply becomes an ApiException that
 * carries the status code and the raw body; a successful one is deserialized into
 * TenantServiceInstanceDto. The base address comes from a delegate that ProvisioningConfiguration
 * calls on every read, so the value is fetched anew for each request.
 */
using System;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Provisioning
{
    /// <summary>
    /// Client of the Insights provisioning service (api/tenantserviceinstances).
    /// </summary>
    public interface IProvisioningClient
    {
        /// <exception cref="ApiException">The service answered with an error status.</exception>
        Task<TenantServiceInstanceDto> TenantserviceinstancesGETAsync(string serviceType, Guid tenantId);
    }

    public interface IProvisioningConfiguration
    {
        string BaseUrl { get; }
    }

    public class ProvisioningConfiguration : IProvisioningConfiguration
    {
        private readonly Func<string> _baseUrl;

        public ProvisioningConfiguration(Func<string> baseUrl)
        {
            _baseUrl = baseUrl;
        }

        /// <summary>
        /// Calls the delegate on every read; if it returns null, the TrimEnd in the client throws
        /// before any request is sent.
        /// </summary>
        public string BaseUrl => _baseUrl();
    }

    /// <summary>Read from and written as the provisioning service's status names.</summary>
    public enum ServiceInstanceStatus
    {
        /// <summary>
        /// This is the zero value, so a DTO that is deserialized from a body without a status holds
        /// Unset.
        /// </summary>
        Unset,
        [EnumMember(Value = "ENABLE_REQUESTED")] Enabling,
        [EnumMember(Value = "ENABLED")] Enabled,
        [EnumMember(Value = "DISABLE_REQUESTED")] Disabling,
        [EnumMember(Value = "DISABLED")] Disabled,
        [EnumMember(Value = "DELETE_REQUESTED")] Deleting,
        [EnumMember(Value = "DELETED")] Deleted,
    }

    public class TenantServiceInstanceDto
    {
        public Guid TenantId { get; set; }

        public string ServiceType { get; set; }

        public ServiceInstanceStatus Status { get; set; }
    }

    /// <summary>
    /// Carries the numeric HTTP status and the raw response body of a failed call, so callers can
    /// act on either without reparsing.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(string message, int statusCode, string response) : base(message)
        {
            StatusCode = statusCode;
            Response = response;
        }

        public int StatusCode { get; }

        public string Response { get; }
    }

    public class ProvisioningClient : IProvisioningClient
    {
        private readonly HttpClient _httpClient;
        private readonly IProvisioningConfiguration _configuration;

        public ProvisioningClient(HttpClient httpClient, IProvisioningConfiguration configuration)
        {
            _httpClient = httpClient;
            _configuration = configuration;
        }

        public async Task<TenantServiceInstanceDto> TenantserviceinstancesGETAsync(string serviceType, Guid tenantId)
        {
            // A base address that ends in '/' loses it, so 'base/' and 'base' both give
            // base/api/tenantserviceinstances/{type}/{tenant}. EscapeDataString keeps a type that
            // contains '/' or spaces within one path segment, and the Guid is written in its
            // default hyphenated form.
            var url = $"{_configuration.BaseUrl.TrimEnd('/')}/api/tenantserviceinstances/{Uri.EscapeDataString(serviceType)}/{tenantId}";
            using var response = await _httpClient.GetAsync(url);
            // The body is read before the status check so that the exception can carry it.
            var body = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                throw new ApiException($"The provisioning service answered {(int)response.StatusCode} for {url}", (int)response.StatusCode, body);
            }

            // A success body of JSON null gives a null result.
            return JsonConvert.DeserializeObject<TenantServiceInstanceDto>(body);
        }
    }
}
