/*
 * Quartz job that reruns every provisioning task whose state is FAILED_RECOVERABLE, by passing a
 * state filter to the provisioning worker.
 */
using InsightsProvisioning.Models;
using InsightsProvisioning.Workers;
using Microsoft.Extensions.Logging;
using Quartz;
using System;
using System.Threading.Tasks;

namespace InsightsProvisioning.Jobs
{
    /// <summary>
    /// Quartz will not start this job again while a previous run is still going, so a slow retry
    /// pass cannot overlap the next one.
    /// </summary>
    [DisallowConcurrentExecution]
    public class RetryFailedProvisioningTasksJob : IJob
    {
        private readonly IProvisioningWorker _worker;
        private readonly ILogger _log;

        public RetryFailedProvisioningTasksJob(IProvisioningWorker worker, ILogger<RetryFailedProvisioningTasksJob> logger)
        {
            _worker = worker;
            _log = logger;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            _log.LogInformation($"RetryFailedProvisioningTasksJob:Execute - retrying jobs with State {ProvisioningStatus.FAILED_RECOVERABLE}");
            await _worker.RerunTasks(t => t.State == ProvisioningStatus.FAILED_RECOVERABLE);
        }
    }
}
