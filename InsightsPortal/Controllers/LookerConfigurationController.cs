/*
 * Lets portal users read, test and update Looker's custom SMTP mail settings. All three endpoints
 * go through one shared helper that applies the same steps in a fixed order. It checks a
 * permission for the caller, validates the payload, runs the Looker call, and turns any
 * ExternalHttpException into an error response with the upstream status code. Authorization runs
 * before validation, so an unauthorized caller sending a bad body gets 403, not 400. Reading needs
 * the view permission, while testing and updating need the edit permission.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Common;
using Common.Telemetry;
using InsightsPortal.DTO;
using InsightsPortal.Looker;
using InsightsPortal.RestClient;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PermissionService.Exceptions;
using Util.Telemetry;
using System.Text.Json;
using Microsoft.FeatureManagement.Mvc;

namespace InsightsPortal.Controllers
{
    /// <summary>
    /// The whole controller is unavailable unless the LookerConfigurationModal feature flag is
    /// enabled.
    /// </summary>
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [FeatureGate(FeatureGate.LookerConfigurationModal)]
    public class LookerConfigurationController : Controller
    {
        private readonly ILookerInternalClient _lookerClient;
        private readonly ITelemetryClient _telemetry;
        private readonly AuthorizationHelper _authorizationHelper;
        private readonly ApiHelpers _apiHelpers;

        public LookerConfigurationController(
                ILookerInternalClient lookerClient, 
                ITelemetryClient telemetry,
                AuthorizationHelper authorizationHelper,
                ApiHelpers apiHelpers)
        {
            _lookerClient = lookerClient;
            _telemetry = telemetry;
            _authorizationHelper = authorizationHelper;
            _apiHelpers = apiHelpers;
        }
        
        /// <summary>
        /// Prefixes every trace with the controller name so its entries can be filtered together.
        /// </summary>
        private void TrackTrace(string message, SeverityLevel level = SeverityLevel.Information)
        {
            _telemetry.TrackTrace($"[{nameof(LookerConfigurationController)}] " + message, level);
        }

        /// <summary>
        /// T is whatever the Looker call returns; it is serialized unchanged into the success
        /// response. The error code passed in is used for every failure path of the calling
        /// endpoint.
        /// </summary>
        private async Task<string> LookerSmtpSettingsViewAsync<T>(string accountId,
            string tenantId,
            string requiredPermission,
            Func<Task<T>> processRequestAsync,
            ClientErrorCode errorCode,
            Func<bool> payloadValidator)
        {
            // Requires HttpContext.Items["UserId"] to hold a GUID string set earlier in the
            // pipeline; a missing or malformed value makes the Guid constructor throw before any
            // check runs.
            var userId = new Guid((string)this.Request.HttpContext.Items["UserId"]);
            var isAuthorized =
                    await _authorizationHelper.IsAuthorizedAsync(accountId, tenantId, userId, requiredPermission);
            if (!isAuthorized)
            {
                TrackTrace($"Forbidden for accountId {accountId} tenantId {tenantId} userId {userId}", SeverityLevel.Warning);

                // The 403 body is built directly, without the logging helper used for the 400 and
                // upstream-error paths.
                Response.StatusCode = 403;
                return InsightsResponseHandler.BuildClientErrorResponse(errorCode);
            }
            // The validators passed in check only that the bound body is not null; GET passes one
            // that always succeeds.
            if (!payloadValidator())
            {
                TrackTrace($"Unable to parse JSON", SeverityLevel.Error);

                Response.StatusCode = 400;
                return _apiHelpers.LogAndGetClientErrorResponse(errorCode,
                        "Unable to parse JSON",
                        ControllerContext?.ActionDescriptor?.DisplayName);
            }

            // Only ExternalHttpException is handled; any other exception from the Looker call
            // leaves this method unhandled.
            try
            {
                var settings = await processRequestAsync();
                // No status code is set, so success keeps the response's default 200.
                return InsightsResponseHandler.BuildClientSuccessResponse(settings);
            }
            catch (ExternalHttpException ex)
            {
                TrackTrace($"External exception caught : {ex.StatusCode} {ex.Message}", SeverityLevel.Error);

                // The upstream HTTP status is passed straight to the client, so a Looker 4xx or
                // 5xx reaches the caller unchanged.
                Response.StatusCode = ex.StatusCode;
                return  _apiHelpers.LogAndGetClientErrorResponse(errorCode, 
                    ex.Message,
                    ControllerContext?.ActionDescriptor?.DisplayName);
            }
        }

        /// <summary>
        /// The method group is passed directly because reading takes no body.
        /// </summary>
        [HttpGet("smtp")]
        [ApiExplorerSettings(GroupName = "Portal")]
        public async Task<string> GetLookerSmtpSettingsAsync([FromHeader(Name="X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name="X-UiPath-Internal-TenantId")] string tenantId)
        {
            return await LookerSmtpSettingsViewAsync(
                accountId,
                tenantId,
                "insights:management:view",
                _lookerClient.GetLookerMailSettingsAsync,
                ClientErrorCode.UnableToRetrieveSmtpSettings,
                () => true);
        }

        /// <summary>
        /// Sends the submitted settings to Looker's test call without saving them, yet still needs
        /// the edit permission.
        /// </summary>
        [HttpPost("smtp/test")]
        [ApiExplorerSettings(GroupName = "Portal")]
        public async Task<string> TestLookerSmtpSettingsAsync([FromHeader(Name="X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name="X-UiPath-Internal-TenantId")] string tenantId, [FromBody] LookerCustomMailSettingsDto settings)
        {
            return await LookerSmtpSettingsViewAsync(
                accountId,
                tenantId,
                "insights:management:edit",
                () => _lookerClient.TestLookerCustomMailSettingsAsync(settings),
                ClientErrorCode.UnableToTestSmtpSettings,
                () => settings != null);
        }

        /// <summary>
        /// Saves the submitted settings and returns whatever the Looker client gives back.
        /// </summary>
        [HttpPost("smtp")]
        [ApiExplorerSettings(GroupName = "Portal")]
        public async Task<string> UpdateLookerSmtpSettingsAsync([FromHeader(Name="X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name="X-UiPath-Internal-TenantId")] string tenantId, [FromBody] LookerCustomMailSettingsDto settings)
        {
            return await LookerSmtpSettingsViewAsync(
                accountId,
                tenantId,
                "insights:management:edit",
                () => _lookerClient.SetLookerCustomMailSettingsAsync(settings),
                ClientErrorCode.UnableToUpdateSmtpSettings,
                () => settings != null);
        }
    }
}
