/*
 * Creates a new, empty dashboard with the requested title in the calling user's personal folder.
 * The flow mirrors the copy endpoint. It initializes the user record with a fixed "en" language,
 * checks the Dashboards.Edit permission, and logs in as that user to get an access token. It then
 * posts a Dashboard model with that token, so the create runs as the user. A ValidationFailed
 * error from the create call is reported as a name collision with 400, and any other failure
 * returns 500.
 */
using System;
using System.Threading.Tasks;

using Common.Telemetry;

using InsightsPortal.Looker;
using LookerCommon;

using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Http;

namespace InsightsPortal.Controllers
{
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class CreateDashboardController : Controller
    {
        private readonly IInsightsTelemetryClient telemetryClient;
        private readonly IPortalLookerClient _portalLookerClient;
        private readonly ApiHelpers apiHelpers;
        private readonly AuthorizationHelper authorizationHelper;

        public CreateDashboardController(IInsightsTelemetryClient telemetryClient, IPortalLookerClient portalLookerClient,
            ApiHelpers apiHelpers, AuthorizationHelper authorizationHelper)
        {
            _portalLookerClient = portalLookerClient;
            this.telemetryClient = telemetryClient;
            this.apiHelpers = apiHelpers;
            this.authorizationHelper = authorizationHelper;
        }

        [HttpPost]
        [ApiExplorerSettings(GroupName = "Portal")]
        public async Task<string> PostAsync(
            [FromBody] CreateDashboardRequest payload,
            [FromHeader(Name = HttpHeaders.AccountId)] string accountId,
            [FromHeader(Name = HttpHeaders.TenantId)] string tenantId)
        {
            // The two interpolated pieces join into "[CreateDashboard] ", followed by both header
            // names and values.
            this.telemetryClient.TrackTrace(
                $"[CreateDashboard" +
                $"] {HttpHeaders.AccountId}: {accountId}, {HttpHeaders.TenantId}: {tenantId}");

            // HttpContext.Request.HttpContext is the same context object as HttpContext. Unlike
            // the copy endpoint, the language here is always "en", because the request body
            // carries only a title.
            var lookerUserInfo = await apiHelpers.InitializeLookerUser(accountId, tenantId,
                HttpContext.Request.HttpContext, RequestConstants.CreateUserDashboardId, null, "en");
            if (lookerUserInfo == null)
            {
                Response.StatusCode = 500;
                return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToCreateDashboard, "Unable to get Looker userInfo",
                    ControllerContext?.ActionDescriptor?.DisplayName, level: SeverityLevel.Error);
            }

            var userId = new Guid((string)Request.HttpContext.Items[RequestConstants.UserId]);
            if (!await authorizationHelper.IsAuthorizedAsync(accountId, tenantId, userId,
                InsightsPermissions.Dashboards.Edit, $"dashboard/*"))
            {
                this.telemetryClient.TrackTrace(
                    $"Attempted unauthorized dashboard creation: userId: {userId}", SeverityLevel.Warning);
                Response.StatusCode = 403;

                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized);
            }

            var userLoginResponse =
                await _portalLookerClient.PostAsync<AccessTokenResponse>(
                    ApiEndpoints.LoginUser(lookerUserInfo.UserId));
            if (!userLoginResponse.IsSuccess || userLoginResponse.Result == null || userLoginResponse.Result.AccessToken == null)
            {
                Response.StatusCode = 500;
                return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToCreateDashboard, "Unable to create dashboard as user",
                    ControllerContext?.ActionDescriptor?.DisplayName, userLoginResponse.Error, SeverityLevel.Error);
            }

            // FolderId always comes from the user's personal folder, so the caller cannot choose
            // where the dashboard is created.
            var dashboard = new Dashboard()
            {
                Title = payload.Title,
                FolderId = lookerUserInfo.PersonalFolderId,
                UserId = lookerUserInfo.UserId
            };
            telemetryClient.TrackTrace("[Create Dashboard] Create dashboard in folder: " + dashboard.FolderId);
            // Passing the user's access token makes the create call run as that user.
            var dashboardResponse =
                await _portalLookerClient.PostAsync<Dashboard>(
                    ApiEndpoints.Dashboards, dashboard, userLoginResponse.Result.AccessToken);

            if (!dashboardResponse.IsSuccess || dashboardResponse.Result == null)
            {
                // Only ValidationFailed maps to DashboardNameCollision. A ValidationNotUnique
                // code, which the copy endpoint treats as a clash, falls through to 500 here.
                if (dashboardResponse.Error?.ErrorCode == ErrorCodes.ValidationFailed)
                {
                    Response.StatusCode = 400;
                    return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.DashboardNameCollision, "Dashboard name collision",
                    ControllerContext?.ActionDescriptor?.DisplayName, dashboardResponse.Error, SeverityLevel.Verbose);
                }

                Response.StatusCode = 500;
                return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToCreateDashboard, "Unable to create dashboard",
                    ControllerContext?.ActionDescriptor?.DisplayName, dashboardResponse.Error, SeverityLevel.Error);
            }

            Response.StatusCode = 200;
            // The success body holds the Dashboard returned by the create call, not the model that
            // was sent.
            return InsightsResponseHandler.BuildClientSuccessResponse(dashboardResponse.Result);
        }
    }

    /// <summary>
    /// Title is the only field read from the body; folder and owner are filled from the user info.
    /// </summary>
    public class CreateDashboardRequest
    {
        [JsonProperty("title")] public string Title { get; set; }
    }
}
