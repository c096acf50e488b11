/*
 * Specializes the base provisioning worker in two ways: a configurable pause before each run, and
 * an OMS lookup that decides what RerunTasks does with each stale record. ExecuteAsync calls
 * ValidateTenantServiceStatus inside its try block, so a sleep setting that fails to parse marks
 * that run FAILED_RECOVERABLE. ShouldRerunInstanceAsync maps the OMS status, or the exception
 * raised while fetching it, to one of three results. PENDING restarts the record,
 * FAILED_UNRECOVERABLE gives up on it, and NONE matches no case in RerunTasks, so the record is
 * skipped.
 */
using InsightsProvisioning.Dto;
using InsightsProvisioning.Features;
using InsightsProvisioning.Models;
using InsightsProvisioning.OMS;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Util.Telemetry;

namespace InsightsProvisioning.Workers
{
    /// <summary>
    /// AsyncProvisioningWorker 
    /// </summary>
    public class AsyncProvisioningWorker : BaseProvisioningWorker, IProvisioningWorker
    {
        private readonly ILogger _log;
        private readonly IOmsClient _omsClient;
        private readonly IConfiguration _config;

        /// <summary>
        /// AsynchProvisioningWorker
        /// </summary>
        /// <param name="serviceScopeFactory">IServiceScopeFactory</param>        
        public AsyncProvisioningWorker(
            IServiceScopeFactory serviceScopeFactory,
            IEnumerable<IEnableFeature> enableFeatures,
            IEnumerable<IDisableFeature> disableFeatures,
            IEnumerable<IDeleteFeature> deleteFeatures,
            ILogger<AsyncProvisioningWorker> logger,
            ITelemetryClient telemetry,
            IOmsClient omsClient,
            IConfiguration configuration)
            : base(serviceScopeFactory, enableFeatures, disableFeatures, deleteFeatures, telemetry)
        {
            _log = logger;
            _telemetry = telemetry;
            _omsClient = omsClient;
            _config = configuration;
        }
        protected async override Task ValidateTenantServiceStatus(TenantInstance tenant)
        {
            // int.Parse throws when the AppSettings:sleepTimeMills key is missing or is not a
            // whole number. The value is in milliseconds and goes to Thread.Sleep, which blocks
            // the calling thread. The method has no await, so it completes synchronously.
            int timeInMills = int.Parse(_config["AppSettings:sleepTimeMills"]);
            Thread.Sleep(timeInMills);
        }

        /// <summary>
        /// Only Creating and Provisioning count as still in progress. Any other OMS status makes
        /// ShouldRerunInstanceAsync return FAILED_UNRECOVERABLE.
        /// </summary>
        public static readonly HashSet<ServiceStatus> RetryableOmsStatuses =
            new HashSet<ServiceStatus> { ServiceStatus.Creating, ServiceStatus.Provisioning };
        /// <summary>
        /// Receives RerunTasks' shared operation so that it can count failed OMS lookups in that
        /// operation's metrics.
        /// </summary>
        public async override Task<ProvisioningStatus> ShouldRerunInstanceAsync(TenantInstance instanceToRetry, Microsoft.ApplicationInsights.Extensibility.IOperationHolder<DependencyTelemetry> operation)
        {
            try
            {
                var omsStatus = await _omsClient.GetTenantServiceStatusAsync(instanceToRetry.OrganizationId, instanceToRetry.TenantId, instanceToRetry.ServiceType);

                if (!(RetryableOmsStatuses.Contains(omsStatus)))
                {
                    _log.LogInformation($"RerunTasks - Ignoring tenant {instanceToRetry.TenantId} because omsStatus is {omsStatus}");
                    return ProvisioningStatus.FAILED_UNRECOVERABLE;
                }
            }
            catch (Exception e)
            {
                _log.LogWarning(e, $"RerunTasks - Unable to retrieve OMS status for tenantId {instanceToRetry.TenantId} on service {instanceToRetry.ServiceType}");
                var telemetry = operation.Telemetry;
                // Reads the current counter before adding one, so the key must already exist in
                // Metrics. RerunTasks seeds its listed counters with zero before it calls this
                // method.
                telemetry.Metrics["RerunTasksOmsRetrievalFailed"] =
                    telemetry.Metrics["RerunTasksOmsRetrievalFailed"] + 1.0;

                // Mark not and delete if 404 was reported.  
                if (e is JsonReaderException || e is HttpOmsClient.TenantNotFoundException
                    || e is InvalidOperationException)
                {
                    _log.LogInformation($"RerunTasks - Deleting tenant {instanceToRetry.TenantId} because OMS reports it as not found");
                    // leave the retry marker on, but request deletion.
                    instanceToRetry.LastUpdatetime = DateTime.UtcNow;
                    // Status changes only in memory here. RerunTasks then saves it together with
                    // State PENDING, and the new ExecuteAsync run reads DELETE_REQUESTED from the
                    // database and calls Delete.
                    instanceToRetry.Status = ServiceInstanceStatus.DELETE_REQUESTED;
                    return ProvisioningStatus.PENDING;
                }
                else
                {
                    _log.LogError(e, "Unexpected exception retrieving OMS status");
                    // NONE matches no case in RerunTasks, so the record is neither marked nor
                    // restarted.
                    return ProvisioningStatus.NONE;
                }
            }
            return ProvisioningStatus.PENDING;
        }
    }
}
