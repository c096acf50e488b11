/*
 * Reads, tests and updates Looker's custom mail settings through its internal API as the admin
 * user. Test and update wrap the given settings in Looker's mail-settings shape with
 * UseDefaultMail sent as false. All three methods go through SendAsync: it sends once, and on a
 * 401 it logs in and sends a single more time. It then throws ExternalHttpException on any other
 * failure or deserializes the body. The retry works only because the login and the resend use the
 * same HttpClient instance.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using InsightsPortal.DTO;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using PermissionService.Exceptions;

namespace InsightsPortal.RestClient
{
    /// <summary>
    /// Looker's internal API (the settings its admin pages use), reached in a cookie session of the Looker admin user
    /// </summary>
    public interface ILookerInternalClient
    {
        Task<InsightsMailSettingsDto> GetLookerMailSettingsAsync();

        Task<InsightsTestCustomMailSettingsDto> TestLookerCustomMailSettingsAsync(LookerCustomMailSettingsDto settings);

        Task<InsightsMailSettingsDto> SetLookerCustomMailSettingsAsync(LookerCustomMailSettingsDto settings);
    }

    /// <summary>
    /// Settings: Looker:base_url, Looker:admin_email, Looker:admin_password. The session cookie lives in the
    /// HttpClient's handler (UseCookies); without a session (401) it logs in and asks again.
    /// </summary>
    public class LookerInternalClient : ILookerInternalClient
    {
        /// <summary>
        /// Routes are relative and resolved against the base address set in the constructor; a
        /// leading '/' would drop any path the base has.
        /// </summary>
        private const string MailSettings = "api/internal/mail_settings";
        private const string TestMailSettings = "api/internal/mail_settings/test";

        private readonly HttpClient _httpClient;
        private readonly IConfiguration _configuration;

        public LookerInternalClient(HttpClient httpClient, IConfiguration configuration)
        {
            _httpClient = httpClient;
            _configuration = configuration;
            // The trailing slash makes relative routes append to the base path instead of
            // replacing its last segment. For example, a base ending in /looker plus
            // api/internal/mail_settings gives /looker/api/internal/mail_settings.
            _httpClient.BaseAddress = new Uri(configuration["Looker:base_url"].TrimEnd('/') + "/");
        }

        public async Task<InsightsMailSettingsDto> GetLookerMailSettingsAsync()
        {
            var settings = await SendAsync<LookerMailSettingsDto>(HttpMethod.Get, MailSettings, null);
            return settings.ToInsightsMailSettingsDto();
        }

        public async Task<InsightsTestCustomMailSettingsDto> TestLookerCustomMailSettingsAsync(LookerCustomMailSettingsDto settings)
        {
            // The settings are wrapped twice for the test call: first in a mail-settings object
            // with default mail off, and that object then sits under Data.
            var request = new LookerTestCustomMailSettingsRequestDto
            {
                Data = new LookerMailSettingsDto { CustomMailSettings = settings, UseDefaultMail = false }
            };
            var result = await SendAsync<LookerTestCustomMailSettingsDto>(HttpMethod.Post, TestMailSettings, request);
            return result.ToInsightsTestCustomMailSettings();
        }

        public async Task<InsightsMailSettingsDto> SetLookerCustomMailSettingsAsync(LookerCustomMailSettingsDto settings)
        {
            // The update is a PATCH of the same shape as the test payload's Data.
            var update = new LookerMailSettingsDto { CustomMailSettings = settings, UseDefaultMail = false };
            var result = await SendAsync<LookerMailSettingsDto>(HttpMethod.Patch, MailSettings, update);
            return result.ToInsightsMailSettingsDto();
        }

        /// <summary>
        /// Only a 401 leads to the login and a single resend. A second 401 goes to the failure
        /// branch and throws like any other error status.
        /// </summary>
        private async Task<T> SendAsync<T>(HttpMethod method, string route, object payload)
        {
            var response = await SendOnceAsync(method, route, payload);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // The first response is disposed before it is replaced, because only the resent
                // one reaches the using block.
                response.Dispose();
                await LoginAsync();
                // SendOnceAsync builds a new HttpRequestMessage each time, which is needed because
                // a request message that has been sent cannot be sent again.
                response = await SendOnceAsync(method, route, payload);
            }

            using (response)
            {
                var content = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    // The exception carries Looker's status code, and its message holds the
                    // method, the route and the body text.
                    throw new ExternalHttpException($"Looker {method} {route} failed: {content}", (int)response.StatusCode);
                }
                // An empty or JSON null body gives null for T, and the mapping calls then receive
                // that null.
                return JsonConvert.DeserializeObject<T>(content);
            }
        }

        private Task<HttpResponseMessage> SendOnceAsync(HttpMethod method, string route, object payload)
        {
            var request = new HttpRequestMessage(method, route);
            if (payload != null)
            {
                // Payloads go out as UTF-8 JSON; GET passes null and so sends no body.
                request.Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
            }
            return _httpClient.SendAsync(request);
        }

        private async Task LoginAsync()
        {
            // Looker's login form takes the configured admin email and password. The reply body is
            // ignored and only its status counts.
            using var response = await _httpClient.PostAsync("login", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "email", _configuration["Looker:admin_email"] },
                { "password", _configuration["Looker:admin_password"] },
            }));
            if (!response.IsSuccessStatusCode)
            {
                // A failed login is reported as 502, and Looker's own status code is discarded.
                throw new ExternalHttpException("Looker admin login failed", (int)HttpStatusCode.BadGateway);
            }
        }
    }
}
