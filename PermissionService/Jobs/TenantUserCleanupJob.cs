/*
 * A Quartz job that sends each tenant user's deleted state to an external client as its disabled
 * flag, then stamps the row. Execute loads changed rows not yet synced since their last update,
 * including rows hidden by global query filters. For each row it calls the client, sets
 * TimeProcessed and saves. A failure is logged and counted for that row alone, the loop goes on,
 * and the unsaved row stays eligible for the next run.
 */
using LookerCommon;
using Microsoft.EntityFrameworkCore;
using PermissionService.Model;
using Quartz;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Util.Telemetry;

namespace PermissionService.Jobs
{
    /// <summary>
    /// Quartz will not start a second run of this job key while one is still running.
    /// </summary>
    [DisallowConcurrentExecution]
    public class TenantUserCleanupJob : IJob
    {
        private readonly PermissionsDbContext _dbContext;
        private readonly IHttpsLookerClient _lookerClient;
        private readonly ILogger<TenantUserCleanupJob> _log;
        private readonly ITelemetryClient _telemetry;

        public TenantUserCleanupJob(
            PermissionsDbContext dbContext,
            IHttpsLookerClient lookerClient,
            ILogger<TenantUserCleanupJob> log,
            ITelemetryClient telemetry)
        {
            _dbContext = dbContext;
            _lookerClient = lookerClient;
            _log = log;
            _telemetry = telemetry;
        }

        /// <summary>
        /// Logs a warning and emits a failure metric whose name ends with the label, e.g.
        /// "TenantUserCleanupJobProcessingFailedConcurrency".
        /// </summary>
        private void ProcessException(Exception exc, string readableExceptionType)
        {
            _log.LogWarning(exc, readableExceptionType + " exception");
            _telemetry.TrackMetric($"TenantUserCleanupJobProcessingFailed{readableExceptionType}", 1.0);
        }

        public async Task Execute(IJobExecutionContext context)
        {
            // Rows never updated since creation are skipped. A row qualifies when TimeProcessed is
            // null or older than LastUpdateTime, e.g. last updated at 10:05 but processed at
            // 10:00.
            var items = await _dbContext.TenantUsers
                .IgnoreQueryFilters()
                .Where(t => t.CreationTime != t.LastUpdateTime && (!t.TimeProcessed.HasValue || t.TimeProcessed.Value < t.LastUpdateTime))
                .ToListAsync();

            _telemetry.TrackMetric("TenantUserCleanupJobProcessingCount", items.Count);
            foreach (var item in items)
            {
                try
                {
                    await _lookerClient.UpdateLookerUserDisabledAsync(item.UsersId.ToString(), item.TenantsId.ToString(), item.IsDeleted);
                    item.TimeProcessed = System.DateTime.UtcNow;
                    _dbContext.Update(item);
                    // Each row is saved on its own, so one failure does not undo rows already
                    // stamped. On a save failure the catch blocks detach the row, so later saves
                    // on the shared context do not retry its pending change.
                    await _dbContext.SaveChangesAsync();
                    _telemetry.TrackMetric("TenantUserCleanupJobProcessingSucceeded", 1.0);

                }
                catch (LookerRequestException exc)
                { ProcessException(exc, "Looker"); }
                catch (DbUpdateConcurrencyException exc)
                { _dbContext.Entry(item).State = EntityState.Detached; ProcessException(exc, "Concurrency"); }
                catch (Exception exc)
                { _dbContext.Entry(item).State = EntityState.Detached; ProcessException(exc, "Unexpected"); }
            }
        }
    }
}
