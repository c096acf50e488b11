/*
 * Returns a tenant's default UI language as stored in its Orchestrator settings. It is only
 * reachable when the PortalLanguageBasedOnTenantLanguage feature flag is on. A settings client is
 * obtained for the tenant at the MSI Orchestrator URL, and the setting named
 * Abp.Localization.DefaultLanguageName is read. A missing or blank value is logged as an error and
 * returned as 404; otherwise the value is logged and returned with 200.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement.Mvc;
using Common;
using OrchestratorCommon.Orchestrator.Factory;
using OrchestratorCommon.Orchestrator.Services;
using Util.Telemetry;

namespace InsightsPortal.Controllers
{

    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [FeatureGate(FeatureGate.PortalLanguageBasedOnTenantLanguage)]
    public class TenantLanguageController : ControllerBase
    {
        private readonly ITelemetryClient _telemetry;


        private readonly IOrchClientFactory _orchClientFactory;
        private readonly IOrchestratorClient _orchClient;

        public TenantLanguageController(IOrchClientFactory orchClientFactory, IOrchestratorClient orchClient, ITelemetryClient telemetry)
        {
            _telemetry = telemetry;
            _orchClient = orchClient;
            _orchClientFactory = orchClientFactory;
        }


        [HttpGet]
        [ApiExplorerSettings(GroupName = "Portal")]
        [ProducesResponseType(typeof(InsightsResponse<LicenseCheckDto>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(InsightsResponse<LicenseCheckDto>), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<InsightsResponse<string>>> GetAsync([FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId)
        {
            // The settings client is built per request from this base URL and the tenant id as a
            // string.
            var msiOrchestratorApi = _orchClient.GetMsiOrchestratorUrl();
            var settingsClient = _orchClientFactory.GetSettingsClientAsync(msiOrchestratorApi, tenantId.ToString());
            var result = await settingsClient.GetByIdAsync("Abp.Localization.DefaultLanguageName");

            // The null-conditional covers both a null setting and a null value, so either case,
            // like an empty or whitespace value, is treated as not found.
            if (string.IsNullOrWhiteSpace(result?.Value))
            {
                _telemetry.TrackTrace(
                    $"Language setting for tenantId {tenantId} not found",
                    Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Error);

                // The 404 body is built by ErrorResponse, not BuildClientErrorResponse, so it has
                // the typed InsightsResponse shape.
                return NotFound(InsightsResponseHandler.ErrorResponse<string>(StatusCodes.Status404NotFound));
            }

            _telemetry.TrackTrace(
                $"Language settings for tenantId {tenantId} is {result}",
                Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);

            return Ok(InsightsResponseHandler.BuildClientSuccessResponse(result.Value));
        }
    }
}
