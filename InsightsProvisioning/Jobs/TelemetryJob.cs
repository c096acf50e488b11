/*
 * Quartz job that counts tenant instances in the database by status and provisioning state and
 * reports each count as a telemetry metric.
 */
using InsightsProvisioning.Dto;
using InsightsProvisioning.Models;
using Microsoft.EntityFrameworkCore;
using Quartz;
using System.Linq;
using System.Threading.Tasks;
using Util.Telemetry;

namespace InsightsProvisioning.Jobs
{
    [DisallowConcurrentExecution]
    public class TelemetryJob : IJob
    {
        private readonly TenantInstanceContext _dbContext;
        private readonly ITelemetryClient _telemetry;

        public TelemetryJob(TenantInstanceContext dbContext, ITelemetryClient telemetry)
        {
            _dbContext = dbContext;
            _telemetry = telemetry;
        }

        public Task Execute(IJobExecutionContext context)
        {
            // Each Count is a separate database query, so the six figures come from separate reads
            // and may not add up exactly if rows change during the run. The enabled and deleted
            // counts include only finished rows, so a tenant whose enable is still running is
            // counted as in progress instead.
            var provisionedTenants = _dbContext.TenantInstances.Count();
            var enabledTenants = _dbContext.TenantInstances.Count(t => t.Status == ServiceInstanceStatus.ENABLED && t.State == ProvisioningStatus.FINISHED);
            var deletedTenants = _dbContext.TenantInstances.Count(t => t.Status == ServiceInstanceStatus.DELETED && t.State == ProvisioningStatus.FINISHED);

            // The failure counts ignore Status, so they mix failed enable, disable and delete
            // attempts.
            var recoverableFailures = _dbContext.TenantInstances.Count(t => t.State == ProvisioningStatus.FAILED_RECOVERABLE);
            var nonRecoverableFailures = _dbContext.TenantInstances.Count(t => t.State == ProvisioningStatus.FAILED_UNRECOVERABLE);
            var inprogress = _dbContext.TenantInstances.Count(t => t.State == ProvisioningStatus.PENDING || t.State == ProvisioningStatus.RUNNING);

            _telemetry.TrackMetric("ProvisionedTenants", provisionedTenants);
            _telemetry.TrackMetric("EnabledTenants", enabledTenants);
            _telemetry.TrackMetric("DeletedTenants", deletedTenants);
            _telemetry.TrackMetric("RecoverableFailedTenants", recoverableFailures);
            _telemetry.TrackMetric("TerminalFailedTenants", nonRecoverableFailures);
            _telemetry.TrackMetric("InProgressTenants", inprogress);


            // All the work above is synchronous, so the method returns a task that has already
            // completed.
            return Task.CompletedTask;
        }
    }
}
