/*
 * Declares asynchronous feature operations: listing feature definitions, updating features in
 * bulk, and reading per-tenant feature values in bulk. Each operation has two overloads, one
 * taking a CancellationToken and one without it.
 */
using System.Threading;
using System.Threading.Tasks;

namespace OrchestratorCommon.Orchestrator
{
    public interface IFeaturesClient
    {
        Task<ODataResponseOfListOfFeatureDefinitionDto> GetFeatureDefinitionsAsync();
        Task<ODataResponseOfListOfFeatureDefinitionDto> GetFeatureDefinitionsAsync(CancellationToken cancellationToken);
        /// <summary>
        /// The update returns a plain Task, so callers get only completion or failure, never a
        /// result value.
        /// </summary>
        Task UpdateFeaturesBulkAsync(UpdateBulkFeaturesParameters updateBulkFeaturesParameters);
        Task UpdateFeaturesBulkAsync(UpdateBulkFeaturesParameters updateBulkFeaturesParameters, CancellationToken cancellationToken);
        Task<ODataResponseOfListOfFeatureValuesPerTenantDto> GetFeatureValuesPerTenantBulkAsync(FeatureSettingsGetBulk featureSettingsGetBulk);
        Task<ODataResponseOfListOfFeatureValuesPerTenantDto> GetFeatureValuesPerTenantBulkAsync(FeatureSettingsGetBulk featureSettingsGetBulk, CancellationToken cancellationToken);
    }
}
