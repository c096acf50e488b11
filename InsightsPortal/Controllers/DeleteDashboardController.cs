/*
 * Deletes a dashboard for the calling user by patching it with Deleted set to true rather than
 * removing it outright. The steps match the create endpoint: initialize the user record with
 * language "en", check Dashboards.Edit on a resource built from the folder label and id, and log
 * in as the user for an access token. The patch is then sent with that token. The delete counts as
 * done only when the returned dashboard reports Deleted as true. A refused permission returns 403,
 * and every other failure returns 500.
 */
using System;
using System.Threading.Tasks;

using Common.Telemetry;

using InsightsPortal.Looker;

using LookerCommon;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using Newtonsoft.Json;
using Microsoft.ApplicationInsights.DataContracts;

namespace InsightsPortal.Controllers
{
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class DeleteDashboardController : Controller
    {
        private readonly IPortalLookerClient _portalLookerClient;
        private readonly IInsightsTelemetryClient telemetryClient;
        private readonly ApiHelpers apiHelpers;
        private readonly AuthorizationHelper authorizationHelper;

        public DeleteDashboardController(IPortalLookerClient portalLookerClient, ApiHelpers apiHelpers,
            IInsightsTelemetryClient telemetryClient, AuthorizationHelper authorizationHelper)
        {
            this.telemetryClient = telemetryClient;
            _portalLookerClient = portalLookerClient;
            this.apiHelpers = apiHelpers;
            this.authorizationHelper = authorizationHelper;
        }

        /// <summary>
        /// The dashboard to delete is read from the request body even though the verb is DELETE.
        /// </summary>
        [HttpDelete]
        [ApiExplorerSettings(GroupName = "Portal")]
        public async Task<string> DeleteAsync(
            [FromBody] DeleteDashboardPayload payload,
            [FromHeader(Name = HttpHeaders.AccountId)] string accountId,
            [FromHeader(Name = HttpHeaders.TenantId)] string tenantId)
        {
            this.telemetryClient.TrackTrace($"deleteDashboard: {HttpHeaders.AccountId}: {accountId}, " +
                $"{HttpHeaders.TenantId}: {tenantId}");
            var lookerUserInfo = await apiHelpers.InitializeLookerUser(accountId, tenantId, HttpContext.Request.HttpContext,
                RequestConstants.CreateUserDashboardId, null, "en");
            if (lookerUserInfo == null)
            {
                Response.StatusCode = 500;
                return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToDeleteDashboard, "Unable to get Looker userInfo",
                    ControllerContext?.ActionDescriptor?.DisplayName, level: SeverityLevel.Error);
            }

            var userId = new Guid((string)Request.HttpContext.Items[RequestConstants.UserId]);
            // Example: FolderLabel "team" with Id "42" checks the resource "team/42"; without a
            // label, the bare id "42" is checked.
            var folderResourceName = payload.FolderLabel != null ? payload.FolderLabel + "/" + payload.Id : payload.Id;
            if (!await authorizationHelper.IsAuthorizedAsync(accountId, tenantId, userId,
                InsightsPermissions.Dashboards.Edit, folderResourceName))
            {
                this.telemetryClient.TrackTrace(
                    $"Attempted unauthorized dashboard creation: userId: {userId}", SeverityLevel.Warning);
                Response.StatusCode = 403;

                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized);
            }

            var userLoginResponse =
                await _portalLookerClient.PostAsync<AccessTokenResponse>(ApiEndpoints.LoginUser(lookerUserInfo.UserId));
            if (!userLoginResponse.IsSuccess || userLoginResponse.Result == null || userLoginResponse.Result.AccessToken == null)
            {
                Response.StatusCode = 500;
                return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToDeleteDashboard, "Unable to delete dashboard as user",
                    ControllerContext?.ActionDescriptor?.DisplayName, userLoginResponse.Error, SeverityLevel.Error);
            }

            // Only Id, Title and Deleted are set; the patch marks the dashboard deleted without
            // removing it.
            var dashboardModel = new Dashboard
            {
                Id = payload.Id,
                Title = payload.Title,
                Deleted = true
            };
            // The dashboard id goes into the endpoint path, and the user's access token makes the
            // patch run as that user.
            var deletedResponse =
                await _portalLookerClient.PatchAsync<Dashboard>(ApiEndpoints.DashboardWithId(dashboardModel.Id),
                    dashboardModel, userLoginResponse.Result.AccessToken);
            // A null Result, or a Deleted value other than true, counts as failure even when the
            // call itself succeeded. So a patch that the backend did not apply is still reported
            // as 500.
            if (!deletedResponse.IsSuccess || deletedResponse.Result?.Deleted != true)
            {
                Response.StatusCode = 500;
                return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToDeleteDashboard, "Unable to delete dashboard",
                    ControllerContext?.ActionDescriptor?.DisplayName, deletedResponse.Error, SeverityLevel.Error);
            }

            Response.StatusCode = 200;
            // The logged id comes from the returned dashboard, which the check above ensures is
            // non-null.
            this.telemetryClient.TrackTrace($"Deleted dashboard with id {deletedResponse.Result.Id}");
            // The success body carries a null Dashboard, so the client only learns that the delete
            // succeeded.
            return InsightsResponseHandler.BuildClientSuccessResponse<Dashboard>(null);
        }
    }

    /// <summary>
    /// Body of the delete request; FolderLabel is used only to build the permission resource name.
    /// </summary>
    public class DeleteDashboardPayload
    {
        [JsonProperty("id")] public string Id { get; set; }

        [JsonProperty("title")] public string Title { get; set; }

        [JsonProperty("folderLabel")] public string FolderLabel { get; set; }
    }
}
