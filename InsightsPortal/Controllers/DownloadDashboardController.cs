/*
 * Serves a dashboard as a PDF download. The GET action checks the caller's view permission,
 * prepares the matching Looker user, logs that user in to get an access token, and starts a PDF
 * render task with that token. The task id then goes to GetRenderTaskResult. It polls the task
 * status through a Polly retry policy until the task reports success or failure or the retries run
 * out, and then fetches the rendered bytes. Each failure point sets Response.StatusCode itself and
 * returns an error body as content, so the HTTP status and the client error code are set
 * separately.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using InsightsPortal.Looker;
using LookerCommon;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Polly;

namespace InsightsPortal.Controllers
{
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class DownloadDashboardController : Controller
    {
        /// <summary>
        /// Polling cadence for the render task: with MAX_RETRY at 60, the policy makes one first
        /// status call plus up to 60 retries, 1000 ms apart, so a render gets roughly 60 seconds of
        /// waiting before it is reported as a timeout.
        /// </summary>
        private const int TASK_DELAY_IN_MS = 1000;
        private const int MAX_RETRY = 60;
        /// <summary>
        /// Width and height passed to the render endpoint when the PDF task is created; both are
        /// fixed, so every download is requested at 1280 by 1280.
        /// </summary>
        private const int PDF_WIDTH = 1280;
        private const int PDF_HEIGHT = 1280;
        private readonly IPortalLookerClient _portalLookerClient;
        private readonly Common.Telemetry.IInsightsTelemetryClient _telemetryClient;
        private readonly ApiHelpers _apiHelpers;
        private readonly AuthorizationHelper authorizationHelper;

        public DownloadDashboardController(
            IPortalLookerClient portalLookerClient,
            Common.Telemetry.IInsightsTelemetryClient telemetryClient,
            AuthorizationHelper authorizationHelper,
            ApiHelpers apiHelpers
        )
        {
            _telemetryClient = telemetryClient;
            _portalLookerClient = portalLookerClient;
            _apiHelpers = apiHelpers;
            this.authorizationHelper = authorizationHelper;
        }

        [HttpGet("{id}")]
        [ApiExplorerSettings(GroupName = "Portal")]
        public async Task<ActionResult> GetAsync(
            string id,
            [FromQuery(Name = "locale")] string locale,
            [FromHeader(Name = "X-UiPath-Internal-AccountId")] string accountId,
            [FromHeader(Name = "X-UiPath-Internal-TenantId")] string tenantId
        )
        {
            // The user id comes from the request items as a string; a missing value or one that is
            // not a GUID makes the Guid constructor throw before any authorization happens.
            Guid userId = new Guid((string)Request.HttpContext.Items["UserId"]);

            // Permission is checked for the view action on a resource path built from the route
            // id, e.g. id "42" gives "dashboard/42", within the account and tenant from the
            // headers.
            var isAuthorized = await authorizationHelper.IsAuthorizedAsync(
                accountId,
                tenantId,
                userId,
                "insights:dashboard:view",
                String.Join('/',
                    "dashboard",
                    id));

            // A denied check ends the request with 403 and a permissions error body, before any
            // Looker user is prepared or logged in.
            if (!isAuthorized)
            {
                // indicate unauthorized attempt
                _telemetryClient.TrackTrace($"Attempted download unauthorized dashboard: userId: {userId}", SeverityLevel.Warning);
                Response.StatusCode = 403;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized));
            }

            // Prepares the Looker user for this dashboard and locale; a null result means there is
            // no Looker user id to log in with, so the request stops with 500.
            var userInfo = await _apiHelpers.InitializeLookerUser(accountId, tenantId, HttpContext, id, null, locale);
            if (userInfo == null)
            {
                _telemetryClient.TrackTrace("[DownloadDashboardController] Unable to get Looker userInfo", SeverityLevel.Error);
                Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                var val = _apiHelpers.LogAndGetClientErrorResponse(
                    ClientErrorCode.UnableToDownloadDashboard,
                    "Unable to get Looker userInfo",
                    ControllerContext?.ActionDescriptor?.DisplayName,
                    level: SeverityLevel.Error
                );
                return Content(val);
            }

            // Logs in as that Looker user; the returned access token is sent with the render
            // request so the task is created under that user. A failed call, a missing body or a
            // missing token all end with 500.
            var userTokenResp = await _portalLookerClient.PostAsync<AccessTokenResponse>(ApiEndpoints.LoginUser(userInfo.UserId));
            if (!userTokenResp.IsSuccess || userTokenResp.Result == null || userTokenResp.Result.AccessToken == null)
            {
                Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                var val = _apiHelpers.LogAndGetClientErrorResponse(
                    ClientErrorCode.UnableToDownloadDashboard,
                    "Unable to login in current user",
                    ControllerContext?.ActionDescriptor?.DisplayName,
                    userTokenResp.Error,
                    level: SeverityLevel.Error
                );
                return Content(val);
            }

            // Render options serialized as dashboard_filters and dashboard_style: no filters and
            // the tiled layout.
            var reqBody = new CreateRenderTaskPayload()
            {
                DashboardFilters = string.Empty,
                DashboardStyle = "tiled"
            };
            var createTaskResult = await _portalLookerClient.PostAsync<CreateRenderTaskResponse>(ApiEndpoints.RenderDashboardPdf(id, PDF_WIDTH, PDF_HEIGHT), reqBody, userTokenResp.Result.AccessToken);
            if (!createTaskResult.IsSuccess)
            {
                _telemetryClient.TrackTrace("Unable to start Looker pdf render task", SeverityLevel.Error);
                Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                var val = _apiHelpers.LogAndGetClientErrorResponse(
                    ClientErrorCode.UnableToDownloadDashboard,
                    "Unable to start PDF render task",
                    ControllerContext?.ActionDescriptor?.DisplayName,
                    createTaskResult.Error,
                    level: SeverityLevel.Error
                );
                return Content(val);
            }

            var result = createTaskResult.Result;
            // The task can be rejected at creation with status "failure"; a missing id also stops
            // here because polling needs it. StatusDetail is read null-safely since result itself
            // may be null.
            if (result == null || result.Status == "failure" || result.Id == null)
            {
                _telemetryClient.TrackTrace("Looker pdf render task failed immediately with: " + result?.StatusDetail, SeverityLevel.Error);
                Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToDownloadDashboard));
            }

            var taskId = result.Id;
            _telemetryClient.TrackTrace("PDF render task has been created, TaskId = " + taskId, SeverityLevel.Information);
            // Hands the task id to the polling step, whose result becomes this action's response.
            return await GetRenderTaskResult(taskId);
        }

        /// <summary>
        /// Waits for the render task to finish and returns the PDF; its status and result calls are
        /// made without the user access token used to create the task.
        /// </summary>
        private async Task<ActionResult> GetRenderTaskResult(string taskId)
        {
            // Retries only while a status call succeeds and the status is neither "success" nor
            // "failure", that is, while the task is still pending. A failed status call is not
            // retried and returns at once. When the retries run out, Polly returns the last
            // pending response, which the checks below turn into a timeout.
            var policy = Policy
                .HandleResult<InsightsResponse<CreateRenderTaskResponse>>(
                resp => resp.IsSuccess && resp.Result.Status != "success" && resp.Result.Status != "failure"
                )
                .WaitAndRetryAsync(MAX_RETRY, _ => TimeSpan.FromMilliseconds(TASK_DELAY_IN_MS));

            // Measures total polling time, which is reported in the timeout and completion traces.
            var stopwatch = Stopwatch.StartNew();

            var taskResult = await policy.ExecuteAsync(async () =>
             {
                 return await _portalLookerClient.GetAsync<CreateRenderTaskResponse>(
                         ApiEndpoints.RenderTask(taskId)
                     );
             });

            stopwatch.Stop();

            if (!taskResult.IsSuccess)
            {
                Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToDownloadDashboard));
            }

            // The checks here and below sort the final poll: a failed call gives 500, a failed
            // task gives 500 with its detail traced, and any other status besides success means
            // the retries ran out, giving 408.
            if (taskResult.Result.Status == "failure")
            {
                _telemetryClient.TrackTrace($"Looker PDF render task failed with: \"{taskResult.Result.Status}\":{taskResult.Result.StatusDetail}", SeverityLevel.Error);
                Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToDownloadDashboard));
            }

            if (taskResult.Result.Status != "success")
            {
                _telemetryClient.TrackTrace($"Looker PDF Render timed out. The final status is {taskResult.Result.Status}, running time: {stopwatch.ElapsedMilliseconds}", SeverityLevel.Error);
                Response.StatusCode = (int)HttpStatusCode.RequestTimeout;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.DownloadDashboardTimeout));
            }

            _telemetryClient.TrackTrace($"[Download Render Result] Render completed, running time: {stopwatch.ElapsedMilliseconds}", SeverityLevel.Information);

            // Once the task reports success, the rendered file is fetched separately as raw bytes
            // by task id.
            var getTaskResultRes = await _portalLookerClient.GetAsync<byte[]>(
                    ApiEndpoints.RenderTaskResult(taskId)
                );
            if (!getTaskResultRes.IsSuccess)
            {
                Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToDownloadDashboard));
            }

            var pdfBytes = getTaskResultRes.Result;
            // A successful fetch with no bytes is answered with 204 and an unknown-error body
            // instead of an empty PDF.
            if (pdfBytes == null || pdfBytes.Length == 0)
            {
                _telemetryClient.TrackTrace("[Download Render Result] Result is empty", SeverityLevel.Error);
                Response.StatusCode = (int)HttpStatusCode.NoContent;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnknownError));
            }

            // Returns the bytes with the PDF content type and no download file name.
            return File(pdfBytes, "application/pdf");
        }
    }

    /// <summary>
    /// Request body for creating a render task; the JsonProperty names produce the snake_case
    /// fields sent to the render endpoint.
    /// </summary>
    public class CreateRenderTaskPayload
    {
        [JsonProperty("dashboard_filters")]
        public string DashboardFilters;
        [JsonProperty("dashboard_style")]
        public string DashboardStyle;
    }

    /// <summary>
    /// Render task state returned both when the task is created and on each status poll; Status is
    /// compared against "success" and "failure", and any other value is treated as still running.
    /// </summary>
    public class CreateRenderTaskResponse
    {
        [JsonProperty("id")]
        public string Id;
        [JsonProperty("dashboard_id")]
        public string DashboardId;
        [JsonProperty("status")]
        public string Status;
        [JsonProperty("status_detail")]
        public string StatusDetail;
        [JsonProperty("dashboard_filters")]
        public string DashboardFilters;
    }
}
