/*
 * Reports a tenant's license state for the feature code "ANL", caching the answer per tenant for
 * 300 seconds. On a cache miss, GetAsync finds the Orchestrator URL, maps the tenant GUID to an
 * Orchestrator tenant id, fetches the host license and sorts it into licensed, in grace period or
 * unlicensed. That result is cached under a key built from the tenant GUID. If no Orchestrator
 * tenant is found, it returns 404 and caches nothing, so the next call looks the tenant up again.
 */
using System;
using System.Threading.Tasks;
using Common;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using OrchestratorCommon.Orchestrator;
using OrchestratorCommon.Orchestrator.Services;
using Util.Telemetry;
using Microsoft.FeatureManagement.Mvc;

namespace InsightsPortal.Controllers;

[Route("api/[controller]")]
[Authorize(AuthenticationSchemes = "Bearer")]
[ApiController]
[FeatureGate(FeatureGate.LicenseActivation)]
public class LicenseStatusController : ControllerBase
{
    private readonly ITelemetryClient _telelemetry;
    private readonly IOrchestratorClient _orchestratorClient;
    /// <summary>
    /// The expiry is absolute, so a cached status is replaced five minutes after it was written,
    /// however often it is read.
    /// </summary>
    private const int LICENSE_STATUS_TTL_SEC = 300;
    private readonly IMemoryCache _cache;
    private readonly MemoryCacheEntryOptions _cacheEntryOptions;

    public LicenseStatusController(
        IOrchestratorClient orchestratorClient,
        IMemoryCache cache,
        ITelemetryClient telelemetry)
    {
        _telelemetry = telelemetry;
        _orchestratorClient = orchestratorClient;
        _cache = cache;
        // SetSize(1) counts each entry as one unit against the cache's size limit, if one is
        // configured.
        _cacheEntryOptions = new MemoryCacheEntryOptions().SetSize(1).SetAbsoluteExpiration(TimeSpan.FromSeconds(LICENSE_STATUS_TTL_SEC));
    }

    [HttpGet]
    [ApiExplorerSettings(GroupName = "Portal")]
    [ProducesResponseType(typeof(InsightsResponse<LicenseCheckDto>), 200)]
    [ProducesResponseType(typeof(InsightsResponse<LicenseCheckDto>), 404)]
    public async Task<ActionResult<InsightsResponse<LicenseCheckDto>>> GetAsync([FromHeader(Name="X-UiPath-Internal-TenantId")] Guid tenantId)
    {
        if (_cache.TryGetValue(GetLicenseCacheKey(tenantId), out LicenseCheckDto licenseCheckValue))
        {
            _telelemetry.TrackTrace($"Getting License Status for tenant {tenantId} from Cache");
            return Ok(InsightsResponseHandler.BuildSuccessResponse(licenseCheckValue));
        }

        _telelemetry.TrackTrace($"License Status for tenant {tenantId} not found in Cache");
        var orchestratorHostUrl = _orchestratorClient.GetMsiOrchestratorUrl();
        var orchTenantId = await _orchestratorClient.GetOrchTenantIdAsync(orchestratorHostUrl, tenantId);
        // -1 is the sentinel for an unknown tenant; returning before the cache write means a
        // missing tenant is never cached.
        if (orchTenantId == -1)
        {
            _telelemetry.TrackTrace("Orchestrator Tenant Id is null.");
            return StatusCode(404, InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToFindUserLicense));
        }
        
        var license = await _orchestratorClient.GetHostLicenseAsync(orchestratorHostUrl, orchTenantId);

        // ExpireDate and GracePeriodEndDate are compared against this value, so they are treated
        // as Unix seconds.
        var unixNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        LicenseCheckDto licenseCheck;
        // The tenant is unlicensed if there is no license or HostLicenseId, if "ANL" is not among
        // the licensed features, or if both the expiry and the grace end have passed. Example with
        // ExpireDate 1000 and GracePeriodEndDate 2000: now 900 is licensed, now 1500 is in the
        // grace period, and now 2000 is unlicensed because grace end <= now.
        if (license is not { HostLicenseId: not null } || !license.LicensedFeatures.Contains("ANL")
            || (license.ExpireDate < unixNow && license.GracePeriodEndDate <= unixNow))
        {
            licenseCheck = new LicenseCheckDto { IsLicensed = false, InGracePeriod = false, GracePeriodExpirationDate = null };
        }
        else if (license.ExpireDate < unixNow && license.GracePeriodEndDate > unixNow)
        {
            // The timezone is fetched only in this branch, and with the tenant GUID rather than
            // the Orchestrator tenant id. It lets the client show the grace deadline in the user's
            // zone.
            var userTimezone = await _orchestratorClient.GetTimezoneAsync(orchestratorHostUrl, tenantId.ToString());
            licenseCheck = new LicenseCheckDto
            {
                IsLicensed = false, 
                InGracePeriod = true, 
                GracePeriodExpirationDate = license.GracePeriodEndDate, 
                UserTimezone = userTimezone
            };
        }
        else
        {
            // InGracePeriod stays false and the date and timezone stay null here.
            licenseCheck = new LicenseCheckDto { IsLicensed = true };
        }
        
        // All three outcomes are cached, including unlicensed, so a newly bought license can take
        // up to five minutes to appear.
        _cache.Set(GetLicenseCacheKey(tenantId), licenseCheck, _cacheEntryOptions);

        return Ok(InsightsResponseHandler.BuildSuccessResponse(licenseCheck));
    }

    private string GetLicenseCacheKey(Guid tenantId)
    {
        return $"LicenseStatus_{tenantId}";
    }
}

/// <summary>
/// Response payload; GracePeriodExpirationDate and UserTimezone are set only in the grace-period
/// case.
/// </summary>
public class LicenseCheckDto
{
    [JsonProperty("isLicensed")]
    public bool IsLicensed { get; set; }
    
    [JsonProperty("inGracePeriod")]
    public bool InGracePeriod { get; set; }
    
    [JsonProperty("gracePeriodExpirationDate")]
    public long? GracePeriodExpirationDate { get; set; }

    [JsonProperty("userTimezone")]
    public string UserTimezone { get; set; }
}
