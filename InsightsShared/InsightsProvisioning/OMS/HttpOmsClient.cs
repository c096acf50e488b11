/*
 * Sends tenant service status changes to the OMS HTTP API and reads a tenant's services back.
 * UpdateServiceStatus PATCHes a TenantServiceStatus body. Patch and Get both go through
 * GetResponse, which sends the request under the Polly policy, turns a 404 into
 * TenantNotFoundException, throws on any other non-success code, and deserializes the body with
 * Json.NET. When a PATCH fails with an HTTP error and OMS already reports the requested status,
 * the PATCH is sent once more with a null status. A missing tenant is ignored only when the
 * requested status is "Deleted".
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using InsightsProvisioning.Dto;
using InsightsProvisioning.OMS;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Polly;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace InsightsProvisioning.OMS
{
    public class HttpOmsClient : IOmsClient
    {
        public static readonly string CONTENT_TYPE = "application/json; charset=utf-8";
        private readonly IHttpClientFactory clientFactory;
        private readonly IAsyncPolicy<HttpResponseMessage> policy;
        private readonly ILogger<HttpOmsClient> log;
        private readonly string clientName;

        public HttpOmsClient(IHttpClientFactory clientFactory, IAsyncPolicy<HttpResponseMessage> policy, string clientName,
            ILogger<HttpOmsClient> logger)
        {
            this.clientFactory = clientFactory;
            this.policy = policy;
            this.clientName = clientName;
            this.log = logger;
        }

        public async Task UpdateServiceStatus(Guid organizationId, Guid tenantId, string serviceType, string status,
            string routingAdress)
        {
            var path =
                $"/{organizationId}/organization_/api/organization/{organizationId}/tenants/{tenantId}/services/{serviceType}";
            // The URI is relative, so it resolves against the base address of the named client.
            var endpoint = new Uri(path, UriKind.Relative);

            var payload = new TenantServiceStatus
            {
                Status = status,
                RoutingAddressId = routingAdress
            };

            try
            {
                try
                {
                    log.LogInformation($"Preparing to send update to OMS at {endpoint} with payload {payload}");

                    await Patch<JObject>(endpoint.ToString(), payload);
                }
                catch (HttpRequestException)
                {
                    // The PATCH failed, so OMS is read to see whether the status is already set.
                    // If this read throws TenantNotFoundException, the outer catch handles it.
                    var serviceStatus = await GetTenantServiceStatusAsync(organizationId, tenantId, serviceType);
                    // This compares the enum name case-insensitively. For example, status
                    // "enabled" matches ServiceStatus.Enabled, whose name is "Enabled".
                    if (string.Equals(serviceStatus.ToString(), status, StringComparison.OrdinalIgnoreCase))
                    {
                        log.LogWarning($"Status in OMS is already {serviceStatus}, resending request with new payload");
                        // Status has no NullValueHandling.Ignore, so the retry sends "status":
                        // null while keeping routingAddressId.
                        payload.Status = null;
                        log.LogInformation($"Preparing to send update to OMS at {endpoint} with payload {payload}");
                        await Patch<JObject>(endpoint.ToString(), payload);
                        return;
                    }

                    // A different status, or no match at all, rethrows the original
                    // HttpRequestException.
                    throw;
                }
            }
            catch (TenantNotFoundException)
            {
                // This is an ordinal, case-sensitive match against the enum name "Deleted".
                // "DELETED" and "deleted" do not match it.
                if (status ==InsightsProvisioning.Dto.ServiceInstanceStatus.Deleted.ToString())
                {
                    log.LogInformation("Tenant not found during Delete flow, ignoring this error...");
                    return;
                }
                throw;
            }
        }

        public async Task<ServiceStatus> GetTenantServiceStatusAsync(Guid organizationId, Guid tenantId,
            string serviceName)
        {
            // The service name is matched case-insensitively. First() throws
            // InvalidOperationException when the tenant has no such service.
            return (await GetTenantServicesAsync(organizationId, tenantId))
                .Where((s) => string.Equals(s.ServiceType, serviceName, StringComparison.OrdinalIgnoreCase))
                .Select(s => s.Status)
                .First();
        }

        public async Task<IList<TenantService>> GetTenantServicesAsync(Guid organizationId, Guid tenantId)
        {
            var path = $"/{organizationId}/organization_/api/organization/{organizationId}/tenants/{tenantId}/services";
            var endpoint = new Uri(path, UriKind.Relative);
            return new List<TenantService>(await Get<TenantService[]>(endpoint.ToString(), null));
        }

        public async Task<T> Patch<T>(string apiEndpoint, object payload, CancellationToken cancellationToken = default)
        {
            return await GetResponse<T>(apiEndpoint, HttpMethod.Patch, payload, cancellationToken);
        }

        public async Task<T> Get<T>(string apiEndpoint, object payload, CancellationToken cancellationToken = default)
        {
            return await GetResponse<T>(apiEndpoint, HttpMethod.Get, payload, cancellationToken);
        }

        private async Task<T> GetResponse<T>(string apiEndpoint, HttpMethod method, object payload = null,
            CancellationToken cancellationToken = default)
        {
            HttpClient client;
            try
            {
                // One client is created per call and shared by every attempt the policy makes.
                client = clientFactory.CreateClient(clientName);
                return JsonConvert.DeserializeObject<T>(
                    await (await policy.ExecuteAsync(
                        async ct =>
                        {
                            // A new request message is built inside the lambda because an
                            // HttpRequestMessage cannot be sent twice, so each retry needs its
                            // own.
                            using (var requestMessage = new HttpRequestMessage(method, apiEndpoint))
                            {
                                if (payload != null)
                                {
                                    // HttpContent is passed through unchanged, and any other
                                    // object is serialized to JSON. In both cases the Content-Type
                                    // header is then replaced with CONTENT_TYPE.
                                    requestMessage.Content = payload as HttpContent ?? EncodeJson(payload);
                                    requestMessage.Content.Headers.ContentType =
                                        MediaTypeHeaderValue.Parse(CONTENT_TYPE);
                                }

                                var response = await client.SendAsync(requestMessage, ct);
                                // This check runs before EnsureSuccessStatusCode, so a 404
                                // surfaces as TenantNotFoundException rather than
                                // HttpRequestException.
                                if (response.StatusCode == HttpStatusCode.NotFound)
                                {
                                    throw new TenantNotFoundException();    
                                }

                                response.EnsureSuccessStatusCode();
                                return response;
                            }
                        }, cancellationToken)).Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                // Every failure is logged with the endpoint, then rethrown unchanged, so callers
                // can still catch it by its own type.
                log.LogError(ex, $"Failed to call endpoint {apiEndpoint}");
                throw;
            }
        }

        private static HttpContent EncodeJson(object request)
        {
            return new StringContent(JsonConvert.SerializeObject(request),
                Encoding.UTF8, "application/json");
        }

        public class TenantNotFoundException : Exception
        {
        }
    }

    /// <summary>
    /// This is the PATCH body. Null address fields are left out of the JSON, but status is always
    /// written.
    /// </summary>
    internal class TenantServiceStatus
    {
        [JsonProperty("status")] public string Status { get; set; }

        [JsonProperty("routingAddressId", NullValueHandling = NullValueHandling.Ignore)]
        public string RoutingAddressId { get; set; }

        [JsonProperty("managementAddressId", NullValueHandling = NullValueHandling.Ignore)]
        public string ManagementAddressId { get; set; }
    }

    /// <summary>
    /// Each instance is one entry in the services array returned by GET. Its status is read into
    /// the ServiceStatus enum.
    /// </summary>
    public class TenantService
    {
        [JsonProperty("serviceType")] public string ServiceType { get; set; }

        [JsonProperty("status")] public ServiceStatus Status { get; set; }

        [JsonProperty("uri")] public string Uri { get; set; }

        [JsonProperty("url")] public string Url { get; set; }

        [JsonProperty("friendlyUrl")] public string FriendlyUrl { get; set; }
    }
}
