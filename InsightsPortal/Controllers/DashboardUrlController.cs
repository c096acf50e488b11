/*
 * Produces an embed URL for one dashboard, set to the caller's locale, theme and tenant time zone.
 * The time zone is fetched from an orchestrator whose URL depends on the FeatureManagement:Msi
 * setting. The dashboard id is combined with an optional folder label before
 * ApiHelpers.GetDashboardEmbedUrlAsync is called. A DashboardNotExist error gets 403 with the raw
 * serialized response, other failures and a missing URL get 500, and success returns only the URL.
 */
using System;
using System.Threading.Tasks;

using Common.Telemetry;
using Common.Util;

using InsightsPortal.Looker;

using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using Newtonsoft.Json;
using Microsoft.AspNetCore.Http;

using OrchestratorCommon.Orchestrator.Services;
using Microsoft.Extensions.Configuration;
// ReSharper disable InconsistentNaming

namespace InsightsPortal.Controllers
{
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class DashboardUrlController : Controller
    {
        private readonly IInsightsTelemetryClient telemetryClient;
        private readonly ApiHelpers apiHelpers;
        private readonly IOrchestratorClient _orchestratorClient;
        private readonly IConfiguration configuration;

        public DashboardUrlController(IInsightsTelemetryClient telemetryClient, ApiHelpers apiHelpers,
           IOrchestratorClient orchestratorClient, IConfiguration configuration)
        {
            this.telemetryClient = telemetryClient;
            this.apiHelpers = apiHelpers;
            this._orchestratorClient = orchestratorClient;
            this.configuration = configuration;
        }

        [HttpPost]
        [ApiExplorerSettings(GroupName = "Portal")]
        public async Task<string> PostAsync(
            [FromBody] DashboardEmbedRequest embedRequest,
            [FromHeader(Name = HttpHeaders.AccountId)] string accountId,
            [FromHeader(Name = HttpHeaders.TenantId)] string tenantId)
        {
            this.telemetryClient.TrackTrace($"dashboardUrl: {HttpHeaders.AccountId}: {accountId}, " +
                $"{HttpHeaders.TenantId}: {tenantId}");

            var embedUserInfo = apiHelpers.GetEmbedUserInfo(HttpContext.Request.HttpContext);
            // With the Msi flag on, GetMsiOrchestratorUrl supplies the URL. Otherwise the URL is
            // built from the AccountName and TenantName request headers, and false is the fallback
            // value for the flag.
            var orchestratorUrl = ConfigParser.ToBooleanWithDefault(configuration["FeatureManagement:Msi"], false) ? _orchestratorClient.GetMsiOrchestratorUrl() :
                _orchestratorClient.GetCrpaOrchestratorUrl(HttpContext.Request.Headers[HttpHeaders.AccountName], HttpContext.Request.Headers[HttpHeaders.TenantName]);
            
            // The time zone is looked up remotely for this tenant on every request, before the
            // embed URL is requested.
            var timeZone = await _orchestratorClient.GetTimezoneAsync(orchestratorUrl, tenantId);
            var userSettings = new UserSettings()
            {
                Timezone = timeZone,
                Language = embedRequest.Locale,
                Theme = embedRequest.Theme,
            };
            // Example: FolderLabel "shared" with DashboardId "12" gives "shared/12", and a null
            // label gives "12". Only null is checked, so an empty label yields "/12".
            var fullDashboardId = embedRequest.FolderLabel is not null ? embedRequest.FolderLabel + "/" + embedRequest.DashboardId
                : embedRequest.DashboardId;
            var userId = new Guid((string)Request.HttpContext.Items[RequestConstants.UserId]);
            // Both the bare dashboard id and the folder-qualified id are passed.
            var response = await apiHelpers.GetDashboardEmbedUrlAsync(embedRequest.DashboardId, userId, embedUserInfo,
                userSettings, accountId, tenantId, false, fullDashboardId);

            if (!response.IsSuccess)
            {
                if (response.Error.ErrorCode == ErrorCodes.DashboardNotExist)
                {
                    // For a dashboard that does not exist, the whole response object is serialized
                    // as the body instead of the standard client error wrapper.
                    Response.StatusCode = 403;
                    return JsonConvert.SerializeObject(response);
                }

                Response.StatusCode = 500;
                return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToGetEmbedLink, "Unable to get dashboard link",
                    ControllerContext?.ActionDescriptor?.DisplayName, response?.Error, SeverityLevel.Error);
            }

            // A successful call can still carry a null Url, which is treated as an error.
            if (response.Result.Url == null)
            {
                Response.StatusCode = 500;
                this.telemetryClient.TrackTrace("[Embedded Dashboard Link] Dashboard url is null", SeverityLevel.Error);
                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToGetEmbedLink);
            }

            // Only the URL reaches the client; the rest of response.Result is dropped.
            var res = new DashboardEmbedResponse { Url = response.Result.Url };
            Response.StatusCode = 200;
            return InsightsResponseHandler.BuildClientSuccessResponse(res);
        }

        public class DashboardEmbedRequest
        {
            [JsonProperty("dashboardId")]
            public string DashboardId { get; set; }

            [JsonProperty("folderLabel")]
            public string FolderLabel { get; set; }

            [JsonProperty("locale")]
            public string Locale { get; set; }

            [JsonProperty("theme")]
            public string Theme { get; set; }
        }

        /// <summary>
        /// Url is a public field rather than a property; Newtonsoft serializes it under the name
        /// "url".
        /// </summary>
        public class DashboardEmbedResponse
        {
            [JsonProperty("url")]
            public string Url;
        }
    }
}
