// Stand-in for the UiPath.Services.ClientAuthenticationModule package (not served by any registry): a handler that
// takes a client-credentials token from the identity server's /connect/token for the given scopes and sends it as
// Bearer on every request. Written from its callers (007 Startup, 011 ClientHelper).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace UiPath.Services.ClientAuthenticationModule
{
    /// <summary>The logger category of the S2S handler.</summary>
    public class UiPathHttpClient
    {
    }

    /// <summary>
    /// Puts a Bearer token on each request, got by a client-credentials POST to the identity URL's
    /// /connect/token through the inner handler, so the token call never passes through this
    /// handler. The token is reused until 30 seconds before its expires_in runs out; the semaphore
    /// lets one caller fetch at a time. A failed request is logged and thrown.
    /// </summary>
    public class UiPathHttpMessageHandler : DelegatingHandler
    {
        // A token is renewed this long before it expires.
        private static readonly TimeSpan ExpiryMargin = TimeSpan.FromSeconds(30);

        private readonly Uri _identityUrl;
        private readonly string _scopes;
        private readonly UiPathClientCredentials _credentials;
        private readonly ILogger<UiPathHttpClient> _logger;
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        private string _token;
        private DateTimeOffset _expiresAt;

        public UiPathHttpMessageHandler(Uri identityUrl, string scopes, UiPathClientCredentials credentials, ILogger<UiPathHttpClient> logger)
            : base(new HttpClientHandler())
        {
            _identityUrl = identityUrl;
            _scopes = scopes;
            _credentials = credentials;
            _logger = logger;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", await GetTokenAsync(cancellationToken).ConfigureAwait(false));
            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }

        private async Task<string> GetTokenAsync(CancellationToken cancellationToken)
        {
            await _lock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                if (_token != null && DateTimeOffset.UtcNow < _expiresAt)
                {
                    return _token;
                }

                using var request = new HttpRequestMessage(HttpMethod.Post, _identityUrl.ToString().TrimEnd('/') + "/connect/token")
                {
                    Content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        ["grant_type"] = "client_credentials",
                        ["client_id"] = _credentials.ClientId,
                        ["client_secret"] = _credentials.ClientSecret,
                        ["scope"] = _scopes,
                    }),
                };
                using var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                var body = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    _logger.LogError("Token request for scopes '{Scopes}' failed with {Status}: {Body}", _scopes, (int)response.StatusCode, body);
                    throw new HttpRequestException($"Token request to {_identityUrl} failed with status {(int)response.StatusCode}", null, response.StatusCode);
                }

                var json = JObject.Parse(body);
                _token = (string)json["access_token"];
                _expiresAt = DateTimeOffset.UtcNow.AddSeconds((double?)json["expires_in"] ?? 0) - ExpiryMargin;
                return _token;
            }
            finally
            {
                _lock.Release();
            }
        }
    }
}
