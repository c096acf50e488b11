/*
 * Reads tenant data from Orchestrator through clients built by IOrchClientFactory: a tenant's time
 * zone, its numeric id and name looked up by GUID key, and its host license. Time zones come from
 * the settings API and are converted from a Windows id to an IANA id. Each result is kept in the
 * shared IMemoryCache under the tenant key until an absolute expiry passes. The two URL helpers
 * only format the configured CloudPlatform:base_url.
 */
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using OrchestratorCommon.Orchestrator.Factory;
using OrchestratorCommon.Orchestrator.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using TimeZoneConverter;
using Util.Telemetry;

namespace OrchestratorCommon.Orchestrator
{
    public class OrchestratorClient : IOrchestratorClient
    {
        const int EXPIRATION_IN_SECONDS = 1800;

        private IMemoryCache _cache;
        private readonly MemoryCacheEntryOptions timezoneCacheOptions;
        private readonly IOrchClientFactory _orchClientFactory;        
        private readonly ITelemetryClient _telemetryClient;
        private const string _crpaOrchRoute = "orchestrator_";
        private readonly string _baseAddress;

        public OrchestratorClient(IOrchClientFactory orchClientFactory, IMemoryCache cache, ITelemetryClient telemetryClient, IConfiguration configuration)
        {
            _cache = cache;
            _orchClientFactory = orchClientFactory;
            _telemetryClient = telemetryClient;
            // The TTL comes from Orch:timezoneCacheTTLSeconds, or else 1800 seconds (30 minutes).
            // Expiry is absolute, so a changed tenant time zone shows up at most one TTL later.
            // Size 1 lets the entry go into a cache with a SizeLimit, which requires every entry
            // to carry a size.
            var timezoneCacheTTL = configuration != null && configuration["Orch:timezoneCacheTTLSeconds"] != null ? int.Parse(configuration["Orch:timezoneCacheTTLSeconds"]) : EXPIRATION_IN_SECONDS;
            timezoneCacheOptions = new MemoryCacheEntryOptions().SetSize(1).SetAbsoluteExpiration(TimeSpan.FromSeconds(timezoneCacheTTL));
            _baseAddress = configuration["CloudPlatform:base_url"];
        }               

        public async Task<string> GetTimezoneAsync(string url, string tenantKey)
        {
            try
            {
                string timeZone = null;
                if (_cache.TryGetValue<string>(GetTenantTimezoneCacheKey(tenantKey), out timeZone))
                {
                    _telemetryClient.TrackTrace($"Getting Timezone settings {timeZone} for tenantId {tenantKey} from Cache", SeverityLevel.Information);
                    return timeZone;
                }

                var client = _orchClientFactory.GetSettingsClientAsync(url, tenantKey);
                var timezoneSetting = await client.GetByIdAsync(Constants.TIMEZONE_SETTING_KEY);
                _telemetryClient.TrackTrace($"Timezone settings for tenantId {tenantKey} is {timezoneSetting}", SeverityLevel.Information);
                // Converts the setting's Windows id to IANA using the world territory "001"; for
                // example, "Eastern Standard Time" becomes "America/New_York". An unrecognised id
                // throws and ends in the catch block below.
                timeZone = TZConvert.WindowsToIana(timezoneSetting.Value, "001");

                //Writing to InMemory Cache with short expiration
                _cache.Set(GetTenantTimezoneCacheKey(tenantKey), timeZone, timezoneCacheOptions);
                _telemetryClient.TrackTrace($"TZ Timezone settings for tenantId {tenantKey} is written to cache", SeverityLevel.Information);

                return timeZone;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing setting, is logged and turned into null.
                // Nothing is cached in that case, so the next call queries the API again.
                _telemetryClient.TrackTrace($"Couldn't get timezone settings for tenantId {tenantKey}", SeverityLevel.Error);
                _telemetryClient.TrackException(ex);
                return null;
            }
        }

        public async Task<int> GetOrchTenantIdAsync(string url, Guid tenantId)
        {
            var tenant = await GetOrchTenantsAsync(url, tenantId, Constants.TENANT_SELECT_KEY);
            // Yields -1 when the response, its list or its first entry is missing, that is, when
            // no tenant has that key.
            return tenant?.Value?.FirstOrDefault()?.Id ?? -1;
        }

        public async Task<string> GetOrchTenantNameAsync(string url, Guid tenantId)
        {
            var tenant = await GetOrchTenantsAsync(url, tenantId, Constants.TENANT_SELECT_NAME);
            // Returns an empty string, not null, when no tenant matches.
            return tenant?.Value?.FirstOrDefault()?.Name ?? "";
        }

        public async Task<LicenseDto> GetHostLicenseAsync(string url, int orchTenantId)
        {
            // Unlike in GetTimezoneAsync, errors here are not caught and reach the caller.
            var client = _orchClientFactory.GetHostLicenseClientAsync(url);
            var license = await client.GetTenantLicenseByTenantidAsync(orchTenantId);
            _telemetryClient.TrackTrace($"License for Orchestrator tenantId {orchTenantId} is {license}", SeverityLevel.Verbose);
            return license;
        }

        public string GetMsiOrchestratorUrl()
        {
            return _baseAddress;
        }

        public string GetCrpaOrchestratorUrl(string organizationName, string tenantName)
        {
            // With base_url B, organization org1 and tenant t1, this gives
            // B/org1/t1/orchestrator_, with no slash added after the route.
            return $"{_baseAddress}/{organizationName}/{tenantName}/{_crpaOrchRoute}";
        }

        private async Task<ODataValueOfIEnumerableOfTenantDto> GetOrchTenantsAsync(string url, Guid tenantId, string fields)
        {
            var client = _orchClientFactory.GetTenantsClientAsync(url);
            // OData filter on the tenant Key, using the Guid's hyphenated string form. fields
            // selects which properties the response carries, so Id or Name is present only when
            // requested.
            var filter = $"Key eq '{tenantId}'";
            var tenant = await client.GetAsync(null, null, filter, fields, null, null, null, null);
            _telemetryClient.TrackTrace($"Orchestrator Tenants for tenantId {tenantId} is {tenant}", SeverityLevel.Verbose);
            return tenant;
        }

        private string GetTenantTimezoneCacheKey(string tenantKey)
        {
            // For tenant key abc, the cache key is abc_Timezone, so each tenant has its own cached
            // entry.
            return $"{tenantKey}_Timezone";
        }
    }
}
