/*
 * Constant names shared by the provisioning service. Metrics groups counter names, and
 * RerunTaskMetrics lists the four reported for a task rerun.
 */
namespace InsightsProvisioning.Common
{
    public static class ProvisioningConstants
    {
        public static class Metrics
        {
            /// <summary>
            /// Counters of a RerunTasks operation
            /// </summary>
            public static readonly string[] RerunTaskMetrics =
            {
                "RerunTaskCount",
                "RerunTasksTaskRestarted",
                "RerunTasksTenantMarkedUnrecoverable",
                "RerunTasksOmsRetrievalFailed",
            };
        }
    }
}
