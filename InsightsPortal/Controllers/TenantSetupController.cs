/*
 * Returns a tenant's Insights provisioning status over HTTP, taking account and tenant ids from
 * internal headers. GetAsync first looks in the memory cache under a key built by
 * GetTenantSetupCacheKey and returns a hit straight away. On a miss it asks the provisioning
 * client, stores any status other than Unset for one hour, and returns it. A null provisioning
 * result becomes a 500. A 404 from provisioning becomes NotFound, and any other ApiException is
 * traced and returned as a 500.
 */
using InsightsPortal.DTO;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.FeatureManagement.Mvc;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Common;
using Provisioning;
using Util.Telemetry;

namespace InsightsPortal.Controllers;

#pragma warning disable SA1601, SA1513, SA1515
/// <summary>
/// API controller to retrieve the Insights service provisioning status of a tenant
/// </summary>
[Route("api/[controller]")]
[ApiController]
[Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
[FeatureGate(FeatureGate.TenantStatus)]
public class TenantSetupController : Controller
{
    private readonly IProvisioningClient _provisioning;
    private readonly ITelemetryClient _telelemetry;
    private readonly IMemoryCache _cache;
    private readonly MemoryCacheEntryOptions _cacheEntryOptions;
    /// <summary>
    /// 3600 seconds, so a cached status lives for one hour.
    /// </summary>
    private const int TENANT_STATUS_TTL_SEC = 3600;

    public TenantSetupController(IProvisioningClient provisioning, IMemoryCache cache, ITelemetryClient telelemetry)
    {
        _provisioning = provisioning;
        _telelemetry = telelemetry;
        _cache = cache;
        // If the shared cache has a size limit, each entry must declare a size, and each status
        // counts as one unit. The expiry is absolute, so the entry is dropped an hour after
        // insertion even if it is read often.
        _cacheEntryOptions = new MemoryCacheEntryOptions().SetSize(1).SetAbsoluteExpiration(TimeSpan.FromSeconds(TENANT_STATUS_TTL_SEC));
    }

    /// <summary>
    /// Get Insights service provisioning status for given tenant
    /// </summary>
    /// <param name="accountId">Orchestrator internal account header</param>
    /// <param name="tenantId">Orchestrator internal tenant header</param>
    [HttpGet]
    [ApiExplorerSettings(GroupName = "Portal")]
    [ProducesResponseType(typeof(InsightsResponse<TenantSetupDto>), 200)]
    [ProducesResponseType(typeof(InsightsResponse<TenantSetupDto>), 401)]
    [ProducesResponseType(typeof(InsightsResponse<TenantSetupDto>), 404)]
    [ProducesResponseType(typeof(InsightsResponse<TenantSetupDto>), 500)]
    public async Task<ActionResult<InsightsResponse<TenantSetupDto>>> GetAsync([FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid accountId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId)
    {
        TenantSetupDto? dto = null;
        // For tenant id t the key is "insights_TenantSetup_t", the same key later written by Set.
        if (_cache.TryGetValue(GetTenantSetupCacheKey("insights", tenantId), out dto))
        {
            _telelemetry.TrackTrace($"Getting {"insights"} Tenant Setup Status for tenant {tenantId} from Cache", SeverityLevel.Information);
            return Ok(InsightsResponseHandler.BuildSuccessResponse(dto));
        }

        _telelemetry.TrackTrace($"{"insights"} Tenant Setup Status for tenant {tenantId} not found in Cache", SeverityLevel.Information);

        try
        {
            var result = await _provisioning.TenantserviceinstancesGETAsync("insights", tenantId);
            // Only the Status field of the provisioning result is carried into the DTO.
            dto = result == null ? null : new TenantSetupDto()
            {
                Status = result.Status,
            };

            if (dto == null)
            {
                _telelemetry.LogError($"Provisioning status not returned for tenant '{tenantId}'");
                return StatusCode(500, InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InternalServerError));
            }

            // Only cache the status once it is set.
            if (dto.Status != ServiceInstanceStatus.Unset)
            {
                // An Unset status is still returned but not stored, so each later request queries
                // provisioning again until a real status appears.
                _cache.Set(GetTenantSetupCacheKey("insights", tenantId), dto, _cacheEntryOptions);
            }

            return Ok(InsightsResponseHandler.BuildSuccessResponse(dto));
        }
        catch (ApiException ex)
        {
            // A 404 means provisioning does not know the tenant; it is returned as NotFound
            // without being logged.
            if (ex.StatusCode == 404)
            {
                return NotFound(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToFindTenant));
            }

            _telelemetry.TrackTrace("Unable to get provisioning status : " + ex.Message, SeverityLevel.Error);
            _telelemetry.TrackException(ex);
            // Unlike the null-result branch, this builds the error body from the numeric 500
            // status rather than from a client error code.
            return this.StatusCode(500, InsightsResponseHandler.ErrorResponse<string>(StatusCodes.Status500InternalServerError));
        }
    }

    private string GetTenantSetupCacheKey(string serviceType, Guid tenantId)
    {
        // For example ("insights", t) gives "insights_TenantSetup_t", so entries for different
        // service types and tenants never collide.
        return $"{serviceType}_TenantSetup_{tenantId}";
    }
}
