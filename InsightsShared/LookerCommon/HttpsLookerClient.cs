using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using InsightsProvisioning.Common;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Util.Telemetry;

namespace LookerCommon
{
    /// <summary>
    /// Looker API 4.0 client. Settings: Looker:base_url (the API is at {base_url}/api/4.0/), Looker:client_id, Looker:client_secret.
    /// </summary>
    public class HttpsLookerClient : IHttpsLookerClient
    {
        // Admin API sessions of the process, by API url and client id: a token is reused until shortly before it expires
        private static readonly Dictionary<string, (string Token, DateTime ExpiresAt)> adminSessions = new();
        private static readonly SemaphoreSlim adminSessionLock = new(1, 1);
        private static readonly TimeSpan ExpiryMargin = TimeSpan.FromMinutes(1);

        private static readonly JsonSerializerSettings payloadSettings = new() { NullValueHandling = NullValueHandling.Ignore };

        private readonly HttpClient httpClient;
        private readonly TransientErrorPolicy policy;
        private readonly ITelemetryClient telemetry;
        private readonly Uri apiUrl;
        private readonly string clientId;
        private readonly string clientSecret;

        public HttpsLookerClient(HttpClient httpClient, IConfiguration configuration, TransientErrorPolicy policy, ITelemetryClient telemetry)
        {
            this.httpClient = httpClient;
            this.policy = policy;
            this.telemetry = telemetry;
            apiUrl = new Uri(configuration["Looker:base_url"].TrimEnd('/') + "/api/4.0/");
            clientId = configuration["Looker:client_id"];
            clientSecret = configuration["Looker:client_secret"];
        }

        public async Task<HttpResponseMessage> GetResponseAsync(string endpoint, HttpMethod method, object payload = null, string accessToken = null, CancellationToken cancellationToken = default)
        {
            var token = accessToken ?? await GetAdminTokenAsync(cancellationToken);
            var uri = new Uri(apiUrl, endpoint);
            var body = payload == null ? null : JsonConvert.SerializeObject(payload, payloadSettings);

            return await policy.GetPolicy().ExecuteAsync(async ct =>
            {
                using var request = new HttpRequestMessage(method, uri);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                if (body != null)
                {
                    request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                }
                return await httpClient.SendAsync(request, ct);
            }, cancellationToken);
        }

        public async Task UpdateLookerUserDisabledAsync(string userId, string tenantId, bool isDisabled)
        {
            var externalUserId = LookerHelpers.GetExternalUserId(userId, tenantId);
            var userResponse = await GetResponseAsync(ApiEndpoints.UserFromExternalUserId(externalUserId), HttpMethod.Get);
            if (userResponse.StatusCode == HttpStatusCode.NotFound)
            {
                // The user never opened Insights in this tenant
                telemetry.TrackTrace($"No Looker user {externalUserId} to update");
                return;
            }
            var user = await ReadAsync<User>(userResponse, $"Unable to get Looker user {externalUserId}");
            if (user.IsDisabled == isDisabled)
            {
                return;
            }

            var updateResponse = await GetResponseAsync(ApiEndpoints.UserWithId(user.Id), new HttpMethod("PATCH"), new User { IsDisabled = isDisabled });
            await ReadAsync<User>(updateResponse, $"Unable to set is_disabled={isDisabled} on Looker user {externalUserId}");
            telemetry.TrackTrace($"Looker user {externalUserId} is_disabled={isDisabled}");
        }

        private async Task<string> GetAdminTokenAsync(CancellationToken cancellationToken)
        {
            var key = apiUrl + " " + clientId;
            await adminSessionLock.WaitAsync(cancellationToken);
            try
            {
                if (adminSessions.TryGetValue(key, out var session) && session.ExpiresAt > DateTime.UtcNow)
                {
                    return session.Token;
                }

                var response = await policy.GetPolicy().ExecuteAsync(ct => httpClient.PostAsync(new Uri(apiUrl, ApiEndpoints.Login),
                    new FormUrlEncodedContent(new Dictionary<string, string> { { "client_id", clientId }, { "client_secret", clientSecret } }), ct), cancellationToken);
                var login = await ReadAsync<AccessTokenResponse>(response, "Looker API login failed");

                adminSessions[key] = (login.AccessToken, DateTime.UtcNow.AddSeconds(login.ExpiresIn) - ExpiryMargin);
                return login.AccessToken;
            }
            finally
            {
                adminSessionLock.Release();
            }
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage response, string failure)
        {
            var content = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                throw new LookerRequestException($"{failure}: {(int)response.StatusCode} {content}");
            }
            return JsonConvert.DeserializeObject<T>(content);
        }
    }
}
