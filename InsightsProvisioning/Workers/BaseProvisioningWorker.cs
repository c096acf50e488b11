/*
 * Runs tenant provisioning as a hosted service. On start, it looks for TenantInstances rows left
 * PENDING or RUNNING before the start time and restarts them. ExecuteAsync loads a record in its
 * own scope and saves it as RUNNING. It then runs the enable, disable or delete features that the
 * record's Status asks for, and saves FINISHED or FAILED_RECOVERABLE. RerunTasks selects records
 * by predicate, asks the virtual ShouldRerunInstanceAsync whether each should run again, saves the
 * verdict, and runs the chosen ones concurrently through RunInTask, blocking until all of them
 * end.
 */
using InsightsProvisioning.Common;
using InsightsProvisioning.Dto;
using InsightsProvisioning.Features;
using InsightsProvisioning.Models;
using InsightsProvisioning.Telemetry;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Util.Telemetry;

namespace InsightsProvisioning.Workers
{
    /// <summary>
    /// BaseProvisioningWorker 
    /// </summary>
    public class BaseProvisioningWorker : IProvisioningWorker, IHostedService
    {
        /// <summary>
        /// Opens a fresh DI scope, and with it a new TenantInstanceContext, for each ExecuteAsync
        /// and RerunTasks call, so concurrent runs do not share one context.
        /// </summary>
        private readonly IServiceScopeFactory _serviceScopeFactory;
        /// <summary>
        /// Enable, Disable and Delete walk these lists in enumeration order. An empty list turns
        /// that step into a no-op that still succeeds.
        /// </summary>
        protected IEnumerable<IEnableFeature> _enableFeatures;
        protected IEnumerable<IDisableFeature> _disableFeatures;
        protected IEnumerable<IDeleteFeature> _deleteFeatures;
        protected ITelemetryClient _telemetry;

        /// <summary>
        /// BaseProvisioningWorker
        /// </summary>
        /// <param name="serviceScopeFactory">IServiceScopeFactory</param>        
        public BaseProvisioningWorker(
            IServiceScopeFactory serviceScopeFactory,
            IEnumerable<IEnableFeature> enableFeatures,
            IEnumerable<IDisableFeature> disableFeatures,
            IEnumerable<IDeleteFeature> deleteFeatures,
            ITelemetryClient telemetry)
        {
            _serviceScopeFactory = serviceScopeFactory;
            _enableFeatures = enableFeatures;
            _disableFeatures = disableFeatures;
            _deleteFeatures = deleteFeatures;
            _telemetry = telemetry;
        }

        /// <summary>
        /// ExecuteAsync
        /// </summary>
        /// <param name="tenantInstance">tenant</param>
        /// <returns>response object</returns>
        public async Task ExecuteAsync(TenantInstance tenantInstance)
        {
            // Disposing the operation at method exit ends it. The catch below marks it as failed,
            // so the outcome shows in telemetry even though the exception is swallowed.
            using var operation = _telemetry.StartOperation<DependencyTelemetry>(nameof(ExecuteAsync), tenantInstance);
            _telemetry.LogInformation($"ExecuteAsync - Starting provisioning ExcecuteAsync for tenant {tenantInstance.TenantId}");

            // Checks State on the object that was passed in, not on the database copy. RerunTasks
            // sets it to PENDING first, so records found RUNNING at startup still get past this
            // check.
            if (tenantInstance.State != ProvisioningStatus.PENDING)
            {
                _telemetry.LogWarn($"ExecuteAsync - Provisiong for tenant {tenantInstance.TenantId} is already in state {tenantInstance.Status} and cannot be worked on");                
                return;
            }
            using (var scope = _serviceScopeFactory.CreateScope())
            {
                var tenantInstanceContext = scope.ServiceProvider.GetService<TenantInstanceContext>();
                // Reloads the record by TenantId in this scope's context, so the updates below are
                // tracked and saved there, independent of the context the argument came from.
                var entry = tenantInstanceContext.TenantInstances.Where(t => t.TenantId == tenantInstance.TenantId).FirstOrDefault();
                // A missing record throws before the try block, so no state is written and the
                // exception reaches the caller.
                if (entry == null)
                {
                    _telemetry.LogError($"ExecuteAsync - No entry found for teant {tenantInstance.TenantId}");
                    throw new Exception($"No entry found for teant {tenantInstance.TenantId}");
                }
                    

                _telemetry.LogInformation($"ExecuteAsync - Retrieved tenant {entry.TenantId} from DB");
                try
                {
                    await ValidateTenantServiceStatus(entry);

                    // RUNNING is saved before any feature work starts. If the process stops
                    // partway, the record stays RUNNING with an older LastUpdatetime, and
                    // RerunPendingTasks picks it up at the next start.
                    entry.State = ProvisioningStatus.RUNNING;
                    entry.LastUpdatetime = DateTime.UtcNow;
                    tenantInstanceContext.Update(entry);
                    await tenantInstanceContext.SaveChangesAsync();

                    _telemetry.LogInformation($"ExecuteAsync - Tenant {entry.TenantId} has been moved to state {entry.State}");
                    // A requested status runs its features and then moves to the matching final
                    // status, while a final status needs no work. A Status value that matches no
                    // case is left as it is, and the run still ends FINISHED.
                    switch (entry.Status)
                    {
                        case ServiceInstanceStatus.ENABLE_REQUESTED:
                            await Enable(entry);
                            // Status is set only after every feature has succeeded. On an
                            // exception, Status stays ENABLE_REQUESTED, so the request remains
                            // recorded next to the failed State.
                            entry.Status = ServiceInstanceStatus.ENABLED;
                            break;
                        case ServiceInstanceStatus.ENABLED:
                            _telemetry.LogInformation($"ExecuteAsync - Tenant {entry.TenantId} already has status {entry.Status}; no action needed");
                            break;
                        case ServiceInstanceStatus.DISABLE_REQUESTED:
                            await Disable(entry);
                            entry.Status = ServiceInstanceStatus.DISABLED;
                            break;
                        case ServiceInstanceStatus.DISABLED:
                            _telemetry.LogInformation($"ExecuteAsync - Tenant {entry.TenantId} already has status {entry.Status}; no action needed");
                            break;
                        case ServiceInstanceStatus.DELETE_REQUESTED:
                            await Delete(entry);
                            entry.Status = ServiceInstanceStatus.DELETED;
                            break;
                        case ServiceInstanceStatus.DELETED:
                            _telemetry.LogInformation($"ExecuteAsync - Tenant {entry.TenantId} already has status {entry.Status}; no action needed");
                            break;
                    }

                    entry.State = ProvisioningStatus.FINISHED;
                    _telemetry.LogInformation($"ExecuteAsync - Finished run for tenant {entry.TenantId}");
                }
                catch (Exception e)
                {
                    // Also catches failures from ValidateTenantServiceStatus. The run is recorded
                    // as FAILED_RECOVERABLE, and Status keeps the request that failed.
                    _telemetry.LogError(e, $"Failed to provision tenant {entry.TenantId}");
                    entry.State = ProvisioningStatus.FAILED_RECOVERABLE;
                    operation.Telemetry.Success = false;
                }
                finally
                {
                    // Runs on both success and failure and persists FINISHED or FAILED_RECOVERABLE
                    // along with any new Status. If this save throws, the exception leaves
                    // ExecuteAsync.
                    entry.LastUpdatetime = DateTime.UtcNow;
                    tenantInstanceContext.Update(entry);
                    await tenantInstanceContext.SaveChangesAsync();
                    _telemetry.LogInformation($"ExecuteAsync - Tenant {entry.TenantId} has been moved to state {entry.State}");
                }
            }
        }

        /// <summary>
        /// Enable
        /// </summary>
        /// <param name="entry">TenantInstance</param>
        /// <returns></returns>
        public async Task Enable(TenantInstance entry)
        {
            using var operation = _telemetry.StartOperation<DependencyTelemetry>(nameof(Enable), entry);
            _telemetry.LogInformation($"Enable - {entry.TenantId}");
            // Features run one at a time. The first failure stops the loop and rethrows, and
            // features that were already enabled stay enabled, since this method does not undo
            // them.
            foreach (var feature in _enableFeatures)
            {
                // Each feature gets a child operation named "Enable" plus the feature's name, and
                // it is disposed at the end of each pass through the loop.
                using var featureOperation = _telemetry.StartOperation<DependencyTelemetry>(nameof(Enable) + feature.GetName(), entry);
                try
                {
                    _telemetry.LogInformation($"Enable - Enabling feature {feature.GetName()} for tenant {entry.TenantId}");
                    await feature.EnableForTenantAsync(entry);
                }
                catch (Exception e)
                {
                    _telemetry.LogError(e, $"Failed enable feature {feature.GetName()} for tenant {entry.TenantId}");
                    // Marks both the overall operation and the per-feature operation as failed
                    // before rethrowing. ExecuteAsync's catch then records the run as
                    // FAILED_RECOVERABLE.
                    operation.Telemetry.Success = false;
                    featureOperation.Telemetry.Success = false;
                    throw;
                }
            }
        }

        /// <summary>
        /// Disable
        /// </summary>
        /// <param name="entry">TenantInstance</param>
        /// <returns></returns>
        public async Task Disable(TenantInstance entry)
        {
            using var operation = _telemetry.StartOperation<DependencyTelemetry>(nameof(Disable), entry);
            _telemetry.LogInformation($"Disable - {entry.TenantId}");
            // Works the same way as Enable: features run in order, and the first failure stops the
            // loop and is rethrown.
            foreach (var feature in _disableFeatures)
            {
                using var featureOperation = _telemetry.StartOperation<DependencyTelemetry>(nameof(Disable) + feature.GetName(), entry);
                try
                {
                    _telemetry.LogInformation($"Disable - Disabling feature {feature.GetName()} for tenant {entry.TenantId}");
                    await feature.DisableForTenantAsync(entry);
                }
                catch (Exception e)
                {
                    _telemetry.LogError(e, $"Failed disable feature {feature.GetName()} for tenant {entry.TenantId}");
                    operation.Telemetry.Success = false;
                    featureOperation.Telemetry.Success = false;
                    throw;
                }
            }
        }

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="entry">TenantInstance</param>
        /// <returns></returns>
        public async Task Delete(TenantInstance entry)
        {
            using var operation = _telemetry.StartOperation<DependencyTelemetry>(nameof(Delete), entry);
            _telemetry.LogInformation($"Delete - {entry.TenantId}");
            // Works the same way as Enable: features run in order, and the first failure stops the
            // loop and is rethrown, so later delete features do not run.
            foreach (var feature in _deleteFeatures)
            {
                using var featureOperation = _telemetry.StartOperation<DependencyTelemetry>(nameof(Delete) + feature.GetName(), entry);
                try
                {
                    _telemetry.LogInformation($"Delete - Deleting feature {feature.GetName()} for tenant {entry.TenantId}");
                    await feature.DeleteForTenantAsync(entry);
                }
                catch (Exception e)
                {
                    _telemetry.LogError(e, $"Failed delete feature {feature.GetName()} for tenant {entry.TenantId}");
                    operation.Telemetry.Success = false;
                    featureOperation.Telemetry.Success = false;
                    throw;
                }
            }
        }

        /// <summary>
        /// RerunTasks
        /// </summary>
        /// <param name="predicate">function that selects TenantInstances</param>
        /// <returns></returns>
        public async Task RerunTasks(Func<TenantInstance, bool> predicate)
                                              
        {
            // Uses the overload that takes an operation type instead of a tenant, because this
            // operation spans many records.
            using var operation = _telemetry.StartOperation<DependencyTelemetry>(nameof(RerunTasks), "local");
            using var scope = _serviceScopeFactory.CreateScope();
            var tenantInstanceContext = scope.ServiceProvider.GetRequiredService<TenantInstanceContext>();
            // Because predicate is a Func, this runs as LINQ to Objects: rows are read from the
            // DbSet and filtered in memory. ToList fixes the set before the loop starts saving.
            var instancesToRetry = tenantInstanceContext.TenantInstances.Where(predicate).ToList();

            // Seeds each listed counter with zero. The increments below, and those in
            // ShouldRerunInstanceAsync, read the current value first, and the Metrics dictionary
            // indexer throws KeyNotFoundException for an absent key.
            foreach (string counter in ProvisioningConstants.Metrics.RerunTaskMetrics)
            {
                operation.Telemetry.Metrics[counter] = 0.0;
            }

            // create a task array so that the work can be parallelized
            var tasks = new List<Task>();

            foreach (var instanceToRetry in instancesToRetry)
            {
                operation.Telemetry.Metrics["RerunTaskCount"] =
                    operation.Telemetry.Metrics["RerunTaskCount"] + 1.0;

                // Records are checked one after another with await. Only the ExecuteAsync runs
                // started below overlap with each other.
                ProvisioningStatus omsStatus = await ShouldRerunInstanceAsync(instanceToRetry, operation);

                switch (omsStatus)
                {
                    // The saved state is written before the run starts, because ExecuteAsync
                    // reloads the record from the database in its own scope and must see any
                    // Status that ShouldRerunInstanceAsync changed.
                    case ProvisioningStatus.PENDING:
                        instanceToRetry.State = ProvisioningStatus.PENDING;
                        instanceToRetry.LastUpdatetime = DateTime.UtcNow;
                        operation.Telemetry.Metrics["RerunTasksTaskRestarted"] =
                            operation.Telemetry.Metrics["RerunTasksTaskRestarted"] + 1.0;
                        await tenantInstanceContext.SaveChangesAsync();

                        // The foreach variable is scoped to each iteration, so each lambda
                        // captures its own record. Task.WaitAll after the loop blocks until every
                        // run ends and throws AggregateException if any of them faulted.
                        tasks.Add(RunInTask(async () => await ExecuteAsync(instanceToRetry)));
                        break;

                    // FAILED_UNRECOVERABLE is saved but not run. Any other verdict, such as NONE,
                    // matches no case, and the record is skipped.
                    case ProvisioningStatus.FAILED_UNRECOVERABLE:
                        instanceToRetry.LastUpdatetime = DateTime.UtcNow;
                        instanceToRetry.State = ProvisioningStatus.FAILED_UNRECOVERABLE;
                        operation.Telemetry.Metrics["RerunTasksTenantMarkedUnrecoverable"] =
                            operation.Telemetry.Metrics["RerunTasksTenantMarkedUnrecoverable"] + 1.0;
                        await tenantInstanceContext.SaveChangesAsync();
                        break;
                }
            }
            // wait till all tasks have completed
            Task.WaitAll(tasks.ToArray());
        }

        /// <summary>
        /// ShouldRerunInstanceAsync
        /// </summary>
        /// <param name="instanceToRetry">TenantInstance</param>
        /// <param name="operation">IOperationHolder</param>
        /// <returns>Task</returns>
        public virtual async Task<ProvisioningStatus> ShouldRerunInstanceAsync(TenantInstance instanceToRetry, IOperationHolder<DependencyTelemetry> operation)
        {
           // By default the instance should be retried.
           return ProvisioningStatus.PENDING;
        }

        /// <summary>
        /// ValidateTenantServiceStatus
        /// </summary>
        /// <returns>Task</returns>
        protected virtual Task ValidateTenantServiceStatus(TenantInstance tenant)
        {
            // currently async method is just a no-op
            return Task.CompletedTask;
        }

        /// <summary>
        /// StartAsync
        /// </summary>
        /// <returns>Task</returns>
        public Task StartAsync(CancellationToken cancellationToken)
        {
            // Starts the rerun without awaiting it and returns at once, so host startup does not
            // wait on database or feature work. The continuation only logs, and only when the run
            // faults. The start time is taken now, so records updated after startup are excluded.
            RunInTask(async () => await RerunPendingTasks(DateTime.UtcNow))
                .ContinueWith(t => _telemetry.LogError(t.Exception, "StartAsync - Failed to rerun pending tasks"), TaskContinuationOptions.OnlyOnFaulted);
            return Task.CompletedTask;
        }

        /// <summary>
        /// RUNNING is included because a record left RUNNING with a LastUpdatetime from before this
        /// start belongs to a run that never saved its end state.
        /// </summary>
        private static readonly ProvisioningStatus[] StatusesToRetryOnStartup = new[] { ProvisioningStatus.PENDING, ProvisioningStatus.RUNNING };

        /// <summary>
        /// RunInTask
        /// </summary>
        /// <returns>Task</returns>
        public virtual Task RunInTask(Func<Task> action)
        {
            // Virtual so that scheduling can be replaced. The default queues the action on the
            // thread pool.
            return Task.Run(action);
        }

        /// <summary>
        /// RerunPendingTasks
        /// </summary>
        /// <returns>Task</returns>
        public async Task RerunPendingTasks(DateTime startTime)
        {
            _telemetry.LogInformation($"RerunPendingTasks - Searching for tasks with update < {startTime} and status in {string.Join(", ", StatusesToRetryOnStartup)}");
            // Compares LastUpdatetime with a UTC start time, which matches the DateTime.UtcNow
            // values this class writes.
            await RerunTasks(t => t.LastUpdatetime < startTime && StatusesToRetryOnStartup.Contains(t.State));
        }

        /// <summary>
        /// Neither cancels nor waits for the runs started in StartAsync.
        /// </summary>
        public Task StopAsync(CancellationToken cancellationToken)
        {
            // nothing to do
            return Task.CompletedTask;
        }
    }
}
