/*
 * Copies an existing dashboard into a destination folder for the calling user and returns the
 * serialized result as a string. The action first prepares the caller's user record through
 * ApiHelpers.InitializeLookerUser. It then checks copy rights with IsAuthorizedForCopyAsync and
 * logs in as that user to get an access token, so the copy runs under the user's identity. The
 * destination folder is resolved from the requested tab and the user info before
 * CopyToFolderWithIdAsync is called. Every exit sets Response.StatusCode itself before returning
 * the body, because the return type is a plain string.
 */
using Common.Telemetry;
using InsightsPortal.Looker;
using System;
using System.Threading.Tasks;
using LookerCommon;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Microsoft.ApplicationInsights.DataContracts;

namespace InsightsPortal.Controllers
{
    /// <summary>
    /// Bearer authentication runs before the action, and the route resolves to api/CopyDashboard.
    /// </summary>
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class CopyDashboardController : Controller
    {
        private readonly IInsightsTelemetryClient telemetryClient;
        private readonly IPortalLookerClient _portalLookerClient;
        private readonly ApiHelpers apiHelpers;

        public CopyDashboardController(IInsightsTelemetryClient telemetryClient, IPortalLookerClient portalLookerClient,
            ApiHelpers apiHelpers)
        {
            _portalLookerClient = portalLookerClient;
            this.telemetryClient = telemetryClient;
            this.apiHelpers = apiHelpers;
        }

        [HttpPost]
        [ApiExplorerSettings(GroupName = "Portal")]
        public async Task<string> CopyDashboard([FromBody] CopyDashboardRequest copyDashboardPayload,
            [FromHeader(Name = HttpHeaders.AccountId)] string accountId,
            [FromHeader(Name = HttpHeaders.TenantId)] string tenantId)
        {
            this.telemetryClient.TrackTrace(
                    $"[{nameof(CopyDashboard)}] {HttpHeaders.AccountId}: {accountId}, {HttpHeaders.TenantId}: {tenantId}");

            // The user record is initialized before the permission check, so a failure here
            // returns 500 even to a caller who would later be refused with 403. The payload's
            // Language is passed through.
            var lookerUserInfo = await apiHelpers.InitializeLookerUser(accountId, tenantId, HttpContext,
                RequestConstants.CreateUserDashboardId, null, copyDashboardPayload.Language);
            if (lookerUserInfo == null)
            {
                Response.StatusCode = 500;
                return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToCopyDashboard, "Unable to get Looker userInfo",
                    ControllerContext?.ActionDescriptor?.DisplayName, level: SeverityLevel.Error);
            }

            // The user id is read from HttpContext.Items as a string. If it is missing or not a
            // GUID, the Guid constructor throws and none of the status codes below is set.
            var userId = new Guid((string)Request.HttpContext.Items[RequestConstants.UserId]);
            if (!await apiHelpers.IsAuthorizedForCopyAsync(copyDashboardPayload.DashboardId, userId, tenantId, accountId))
            {
                this.telemetryClient.TrackTrace(
                    $"Attempted unauthorized dashboard copy: userId: {userId}", SeverityLevel.Warning);
                Response.StatusCode = 403;

                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized);
            }

            // The login post carries no body and no token; the AccessToken it returns is what lets
            // the copy act as the user.
            var userLoginResponse =
                await _portalLookerClient.PostAsync<AccessTokenResponse>(
                    ApiEndpoints.LoginUser(lookerUserInfo.UserId));
            // A failed call, a null result and a null token are all treated as a login failure and
            // return 500.
            if (!userLoginResponse.IsSuccess || userLoginResponse.Result == null || userLoginResponse.Result.AccessToken == null)
            {
                Response.StatusCode = 500;
                return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToCopyDashboard, "Unable to copy dashboard as user",
                    ControllerContext?.ActionDescriptor?.DisplayName, userLoginResponse.Error, SeverityLevel.Error);
            }

            var destFolderId = apiHelpers.GetDestFolderId(copyDashboardPayload.DestFolderTabId, lookerUserInfo);
            var response = await apiHelpers.CopyToFolderWithIdAsync(copyDashboardPayload.DashboardId,
                destFolderId, userLoginResponse.Result.AccessToken);

            if (!response.IsSuccess || response.Result == null)
            {
                // Both validation codes are treated as a name already used in the destination
                // folder. They are answered with 400 InvalidUserInput and traced only at Verbose.
                if (response.Error?.ErrorCode == ErrorCodes.ValidationFailed ||
                      response.Error?.ErrorCode == ErrorCodes.ValidationNotUnique)
                {
                    this.telemetryClient.TrackTrace("Dashboard with given name already exists in folder", SeverityLevel.Verbose);
                    Response.StatusCode = 400;
                    return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InvalidUserInput);
                }

                // Every other copy failure falls through to a generic 500.
                this.telemetryClient.TrackTrace("Unable to copy dashboard");
                Response.StatusCode = 500;
                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToCopyDashboard);
            }

            Response.StatusCode = 200;
            return InsightsResponseHandler.BuildClientSuccessResponse(response.Result);
        }
    }

    /// <summary>
    /// Request body for the copy endpoint. DestFolderTabId picks the target folder through
    /// GetDestFolderId rather than naming a folder id directly.
    /// </summary>
    public class CopyDashboardRequest
    {
        [JsonProperty("dashboardId")]
        public string DashboardId { get; set; }

        [JsonProperty("destFolderTabId")]
        public FolderTabId DestFolderTabId { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }
    }
}
