using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace OrchestratorCommon.Orchestrator
{
    /// <summary>
    /// Each call reads BaseUrl at send time, so BaseUrl must be set before the first request and a
    /// later change applies to the next one.
    /// </summary>
    public class FeaturesClient : IFeaturesClient
    {
        private readonly HttpClient _httpClient;

        public FeaturesClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public string BaseUrl { get; set; }

        /// <summary>
        /// Passes CancellationToken.None, so a request made through this overload cannot be
        /// cancelled by the caller.
        /// </summary>
        public Task<ODataResponseOfListOfFeatureDefinitionDto> GetFeatureDefinitionsAsync()
        {
            return GetFeatureDefinitionsAsync(CancellationToken.None);
        }

        public Task<ODataResponseOfListOfFeatureDefinitionDto> GetFeatureDefinitionsAsync(CancellationToken cancellationToken)
        {
            return OrchestratorHttp.SendAsync<ODataResponseOfListOfFeatureDefinitionDto>(_httpClient, HttpMethod.Get, BaseUrl, "api/Features/GetFeatureDefinitions", null, cancellationToken);
        }

        public Task UpdateFeaturesBulkAsync(UpdateBulkFeaturesParameters updateBulkFeaturesParameters)
        {
            return UpdateFeaturesBulkAsync(updateBulkFeaturesParameters, CancellationToken.None);
        }

        public Task UpdateFeaturesBulkAsync(UpdateBulkFeaturesParameters updateBulkFeaturesParameters, CancellationToken cancellationToken)
        {
            // The response is read as object, and the returned Task exposes no result, so callers
            // only learn success or failure.
            return OrchestratorHttp.SendAsync<object>(_httpClient, HttpMethod.Post, BaseUrl, "api/Features/UpdateFeaturesBulk", updateBulkFeaturesParameters, cancellationToken);
        }

        public Task<ODataResponseOfListOfFeatureValuesPerTenantDto> GetFeatureValuesPerTenantBulkAsync(FeatureSettingsGetBulk featureSettingsGetBulk)
        {
            return GetFeatureValuesPerTenantBulkAsync(featureSettingsGetBulk, CancellationToken.None);
        }

        public Task<ODataResponseOfListOfFeatureValuesPerTenantDto> GetFeatureValuesPerTenantBulkAsync(FeatureSettingsGetBulk featureSettingsGetBulk, CancellationToken cancellationToken)
        {
            return OrchestratorHttp.SendAsync<ODataResponseOfListOfFeatureValuesPerTenantDto>(_httpClient, HttpMethod.Post, BaseUrl, "api/Features/GetFeatureValuesPerTenantBulk", featureSettingsGetBulk, cancellationToken);
        }
    }
}
