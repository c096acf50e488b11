/*
 * Declares the async GET, POST, PATCH and DELETE calls that the portal uses to reach the Looker
 * API. Each call returns an InsightsResponse<T>. Each also accepts a cancellation token, an
 * optional content transformer, and a throwOnFailure flag with a reason. The POST, PATCH and
 * DELETE calls additionally take an optional payload and access token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Telemetry;
using Common.Util;
using LookerCommon;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Http;

namespace InsightsPortal
{
    public interface IPortalLookerClient
    {
        /// <summary>
        /// ApiHelpers calls this with both API endpoints and a full signed embed URL. It judges the
        /// outcome from IsSuccess, Result and Error on the returned response.
        /// </summary>
        Task<InsightsResponse<T>> GetAsync<T>(string apiEndpoint, CancellationToken cancellationToken = default, Func<string, string>? contentTransformer = null, bool throwOnFailure = false, string? throwOnFailureReason = null);

        /// <summary>
        /// ApiHelpers posts SsoEmbedParams with no access token to get an embed URL. For a
        /// dashboard copy it posts with no payload but passes an access token and the throw
        /// settings.
        /// </summary>
        Task<InsightsResponse<T>> PostAsync<T>(string apiEndpoint, object? payload = null, string? accessToken = null, CancellationToken cancellationToken = default, Func<string, string>? contentTransformer = null, bool throwOnFailure = false, string? throwOnFailureReason = null);

        Task<InsightsResponse<T>> PatchAsync<T>(string apiEndpoint, object? payload = null, string? accessToken = null, CancellationToken cancellationToken = default, Func<string, string>? contentTransformer = null, bool throwOnFailure = false, string? throwOnFailureReason = null);

        Task<InsightsResponse<T>> DeleteAsync<T>(string apiEndpoint, object? payload = null, string? accessToken = null, CancellationToken cancellationToken = default, Func<string, string>? contentTransformer = null, bool throwOnFailure = false, string? throwOnFailureReason = null);
    }
}
