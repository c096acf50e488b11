using InsightsProvisioning.Controllers;
using InsightsProvisioning.Dto;
using InsightsProvisioning.Models;
using InsightsProvisioning.Services;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.EntityFrameworkCore;
using OmsClient;
using OrchestratorCommon.Orchestrator;
using Quartz;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Util.Telemetry;


namespace InsightsProvisioning.Jobs
{

    /// <summary>
    /// Quartz never runs two instances of this job at once, so two enable or delete passes never
    /// overlap.
    /// </summary>
    [DisallowConcurrentExecution]
    public class OrchestratorTenantJob : IJob, IDisposable
    {
        private readonly IFeaturesClient _featuresClient;
        private readonly ITenantsClient _tenantsClient;
        private readonly TenantInstanceContext _context;
        private ITenantServiceInstanceManagementController _controller;
        private readonly ITelemetryClient _telemetry;
        /// <summary>
        /// Created and started by the first Execute, then stopped in Dispose.
        /// </summary>
        private Activity _activity;

        public OrchestratorTenantJob(IFeaturesClient featuresClient,
                                     ITenantsClient tenantsClient,
                                     TenantInstanceContext context,
                                     ITenantServiceInstanceManagementController controller,
                                     ITelemetryClient telemetry)
        {
            _featuresClient = featuresClient;
            _tenantsClient = tenantsClient;
            _context = context;
            _controller = controller;
            _telemetry = telemetry;
        }


        /// <summary>
        /// Brings stored instances in line with Orchestrator. Tenants with Insights.Enabled get an
        /// enable request. Tenants with the flag off, and stored instances outside the enabled set,
        /// get a delete request. Errors are logged and not rethrown, so the run always completes
        /// without throwing.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            _telemetry.TrackTrace("OrchestratorTenantJob Run starting", SeverityLevel.Information);

            if (_activity == null)
            {
                _activity = new Activity("OrchestratorTenantJob");
                _activity.Start();
            }

            try
            {

                // ODataValueOfIEnumerableOfTenantDto
                var tenantsResponse = await _tenantsClient.GetAsync();
                // Every tenant needs an Id. The bulk request reads Id!.Value, which throws on null
                // and ends the whole run in the catch below.
                ICollection<TenantDto> tenants = tenantsResponse.Value;

                //ODataResponseOfListOfFeatureValuesPerTenantDto
                var featureValuesResponse = await _featuresClient.GetFeatureValuesPerTenantBulkAsync(
                    new FeatureSettingsGetBulk
                    {
                        TenantIds = tenants.Select(t => t.Id!.Value).ToList()
                    });

                // Feature values are matched to tenants by Id, but instances are stored under Key
                // parsed as a Guid. A Key that is not a Guid throws FormatException and ends the
                // run. A tenant with no matching feature entry maps to null and lands in neither
                // set.
                ICollection<FeatureValuesPerTenantDto> features = featureValuesResponse.Value;

                // get feature values for the list fo tenants
                Dictionary<TenantDto, FeatureValuesPerTenantDto> tenantFeatureValues = tenants.ToDictionary(
                    t => t,
                    t => features.FirstOrDefault(f => f.TenantId == t.Id));

                // Add the enabled tenants to the database
                var enabledTenantKeys = tenantFeatureValues.Where(tenantFeature => tenantFeature.Value != null && IsInsightsEnabled(tenantFeature.Value.FeatureSettings)).Select(tenantFeature => Guid.Parse(tenantFeature.Key.Key)).ToHashSet();

                // Delete the disabled tenants from the database
                var disabledTenantKeys = tenantFeatureValues.Where(tenantFeature => tenantFeature.Value != null && !IsInsightsEnabled(tenantFeature.Value.FeatureSettings)).Select(tenantFeature => Guid.Parse(tenantFeature.Key.Key)).ToHashSet();

                // Disable the orphaned tenants
                var orphanedTenants = await _context.TenantInstances.Where(t => !enabledTenantKeys.Contains(t.TenantId)).Select(t => t.TenantId).ToListAsync();
                // Any stored instance whose tenant is not enabled now also gets a delete request,
                // which covers tenants gone from the Orchestrator list. The HashSet drops tenants
                // that are already listed.
                foreach (var tenant in orphanedTenants)
                {
                    disabledTenantKeys.Add(tenant);
                }


                _telemetry.TrackTrace("Enabled tenants: " + string.Join(", ", enabledTenantKeys), SeverityLevel.Information);
                _telemetry.TrackTrace("Disabled tenants: " + string.Join(", ", disabledTenantKeys), SeverityLevel.Information);

                // save the enabled tenants to the DB
                foreach (var tenant in enabledTenantKeys)
                {
                    // The tenant id is also passed as the organization id, so instances created
                    // here have OrganizationId equal to TenantId.
                    await EnabledTenantAsync(tenant, tenant);
                }

                // remove the disabled tenants from the DB
                foreach (var tenant in disabledTenantKeys)
                {
                    await DeleteTenantAsync(tenant, tenant);
                }
            }
            catch (ApiException apex)
            {
                // Raised by the Orchestrator clients. Per-tenant failures are caught inside the
                // helpers and never reach here.
                _telemetry.LogError($"Failed to get tenant information from Orchestrator");
                _telemetry.TrackException(apex);
            }
            catch (Exception ex)
            {
                _telemetry.LogError($"Failure encountered while running OrchestratorTenantJob");
                _telemetry.TrackException(ex);
            }
            finally
            {
                _telemetry.TrackTrace("OrchestratorTenantJob Run finished", SeverityLevel.Information);
            }

        }

        /// <summary>
        /// Enable Insights for tenant if the instance is not provisioned
        /// </summary>
        private async Task EnabledTenantAsync(Guid accountId, Guid tenantId)
        {
            // Each tenant's failure is logged and swallowed so that the rest of the loop still
            // runs.
            try
            {
                var instance = await _context.TenantInstances.Where(t => t.TenantId == tenantId).FirstOrDefaultAsync();
                // Requests enable for any status other than ENABLED or ENABLE_REQUESTED. That
                // includes disabled, deleted and already-requested-for-deletion instances.
                if (instance == null || (instance.Status != ServiceInstanceStatus.ENABLED && instance.Status != ServiceInstanceStatus.ENABLE_REQUESTED))
                {
                    _telemetry.TrackTrace($"Enabling Insights for '{tenantId}'", SeverityLevel.Information);

                    // the instance either does not exist or is not enabled - we should trigger a run
                    await _controller.AddTenantServiceInstanceAsync(new TenantServiceInstanceCreateDto
                    {
                        OrganizationId = accountId,
                        TenantId = tenantId,
                        ServiceType = OmsClientConstants.InsightsServiceName
                    });
                }
                else
                {
                    _telemetry.TrackTrace($"Tenant '{tenantId}' is already enabled for Insights (no action needed)", SeverityLevel.Information);
                }
            }
            catch (Exception e)
            {
                _telemetry.LogError($"Failure encountered while running EnabledTenantAsync for tenant '{tenantId}'");
                _telemetry.TrackException(e);
            }


        }

        /// <summary>
        /// Deletes Insights for tenant if the instance is provisioned
        /// </summary>
        private async Task DeleteTenantAsync(Guid accountId, Guid tenantId)
        {
            try
            {
                var instance = await _context.TenantInstances.Where(t => t.TenantId == tenantId).FirstOrDefaultAsync();

                // Tenants without an instance are left alone. A delete is requested only for
                // instances that are not already disabled, deleted, or requested for either.
                if (instance != null && instance.Status != ServiceInstanceStatus.DISABLED && instance.Status != ServiceInstanceStatus.DISABLE_REQUESTED && instance.Status != ServiceInstanceStatus.DELETED && instance.Status != ServiceInstanceStatus.DELETE_REQUESTED)
                {
                    _telemetry.TrackTrace($"Disabling Insights for '{tenantId}'", SeverityLevel.Information);

                    // the instance exists and is not disabled or deleted - we should trigger a run
                    await _controller.DeleteTenantServiceInstanceAsync(OmsClientConstants.InsightsServiceName, tenantId, new TenantServiceInstanceDeleteDto());
                }
                else
                {
                    _telemetry.TrackTrace($"Tenant '{tenantId}' is does not have Insights enabled (no action needed)", SeverityLevel.Information);
                }
            }
            catch (Exception e)
            {
                _telemetry.LogError($"Failure encountered while running DeleteTenantAsync for tenant '{tenantId}'");
                _telemetry.TrackException(e);
            }
        }

        /// <summary>
        /// True only if some setting is named Insights.Enabled and has the value true, both
        /// compared ignoring case. Any other value, a null value or no such setting counts as
        /// disabled.
        /// </summary>
        public static bool IsInsightsEnabled(ICollection<FeatureSettingDto> featureSettings)
        {
            return featureSettings.Any(s => string.Equals(s.Name, "Insights.Enabled", StringComparison.OrdinalIgnoreCase) && string.Equals(s.Value, "True", StringComparison.OrdinalIgnoreCase));
        }

        public void Dispose()
        {
            _activity.Stop();
        }
    }
}
