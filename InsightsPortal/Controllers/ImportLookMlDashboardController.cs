/*
 * Imports a LookML dashboard into the calling user's personal Looker folder under a new title.
 * PostAsync runs three dependent steps in order. It gets Looker user info for the account and
 * tenant headers, logs in as that user for an access token, then posts the import with that token
 * to the user's personal folder. Each step returns an error body as soon as it fails, because the
 * next step needs the user id, token or folder id produced before it. Import validation failures
 * become a 400 name-collision error, and every other failure becomes a 500.
 */
using System.Threading.Tasks;
using Common.Telemetry;
using InsightsPortal.Contracts;
using InsightsPortal.Looker;
using LookerCommon;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace InsightsPortal.Controllers;

[Route("api/[controller]")]
[Authorize(AuthenticationSchemes = "Bearer")]
public class ImportLookMlDashboardController : Controller
{
    private readonly IInsightsTelemetryClient telemetryClient;
    private readonly IPortalLookerClient _portalLookerClient;
    private readonly ApiHelpers apiHelpers;

    public ImportLookMlDashboardController(IInsightsTelemetryClient telemetryClient, IPortalLookerClient portalLookerClient, ApiHelpers apiHelpers)
    {
        _portalLookerClient = portalLookerClient;
        this.telemetryClient = telemetryClient;
        this.apiHelpers = apiHelpers;
    }

    [HttpPost]
    [ApiExplorerSettings(GroupName = "Portal")]
    public async Task<string> PostAsync([FromBody] ImportLookMlDashboardRequest payload, [FromHeader(Name="X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name="X-UiPath-Internal-TenantId")] string tenantId)
    {
        // Records the raw header values, so a failed request can be traced back to its account and
        // tenant.
        telemetryClient.TrackTrace($"[{nameof(ImportLookMlDashboardController)}] X-UiPath-Internal-AccountId: {accountId}, X-UiPath-Internal-TenantId: {tenantId}");

        // The returned info supplies both the user id used for login and the personal folder id
        // used as the import target; a null result stops the request here.
        var lookerUserInfo = await apiHelpers.InitializeLookerUser(accountId, tenantId, this.HttpContext, RequestConstants.CreateUserDashboardId, null, payload.Language);

        if (lookerUserInfo == null)
        {
            Response.StatusCode = 500;

            return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToCreateDashboard,
                    "Unable to get Looker userInfo",
                    ControllerContext?.ActionDescriptor?.DisplayName);
        }

        var loginUserResponse = await _portalLookerClient.PostAsync<AccessTokenResponse>(
            ApiEndpoints.LoginUser(lookerUserInfo.UserId));

        // The pattern fails when the response is null, IsSuccess is false, Result is null or the
        // access token is null, so only a usable token gets past this point.
        if (loginUserResponse is not { IsSuccess: true, Result.AccessToken: not null })
        {
            Response.StatusCode = 500;
            return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToCreateDashboard,
                "Unable to perform login as user",
                ControllerContext?.ActionDescriptor?.DisplayName,
                loginUserResponse.Error);
        }

        // The body carries only the new title; the source dashboard id and the target folder
        // travel in the endpoint path.
        var bodyJson = new ImportDashboardTitleBody(payload.NewTitle);

        telemetryClient.TrackTrace("[Import LookML Dashboard] Import dashboard : " + payload.Id + " in folder: " + lookerUserInfo.PersonalFolderId);

        // Passing the user's token makes Looker perform the import as that user, which is how the
        // dashboard lands in the folder that user owns.
        var dashboardResponse = await _portalLookerClient.PostAsync<Dashboard>(ApiEndpoints.ImportDashboards(payload.Id, lookerUserInfo.PersonalFolderId), 
                bodyJson, loginUserResponse.Result.AccessToken);

        if (dashboardResponse is not { IsSuccess: true, Result: not null })
        {
            //Dashboard name collision error
            if(dashboardResponse.Error?.ErrorCode == ErrorCodes.ValidationFailed)
            {
                // Looker reports a title clash as a validation failure, so it is returned as a
                // client error and logged at Verbose rather than as a server fault.
                Response.StatusCode = 400;
                return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.DashboardNameCollision,
                "Dashboard name collision",
                ControllerContext?.ActionDescriptor?.DisplayName,
                dashboardResponse.Error,
                SeverityLevel.Verbose);
            }

            //Other Internal server error
            Response.StatusCode = 500;
            return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToCreateDashboard,
                "Unable to import look ml dashboard",
                ControllerContext?.ActionDescriptor?.DisplayName,
                dashboardResponse.Error);
        }

        // Set explicitly because earlier branches in this action change the status code, and this
        // makes success unambiguous.
        Response.StatusCode = 200;
        return InsightsResponseHandler.BuildClientSuccessResponse(dashboardResponse.Result);
    }

}

/// <summary>
/// Request body, read with camelCase JSON names: the LookML dashboard id, the title for the
/// imported copy, and the language passed on during Looker user setup.
/// </summary>
public class ImportLookMlDashboardRequest
{
    [JsonProperty("id")]
    public string Id {get; set;}

    [JsonProperty("newTitle")]
    public string NewTitle {get; set;}

    [JsonProperty("language")]
    public string Language { get; set; }
}
