using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IStatsClient
    {
        /// <summary>
        /// Gets license consumption statistics between the specified dates. Read more about [getting consumption license stats](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Stats_GetConsumptionLicenseStats)
        /// </summary>
        /// <return>License consumption stats. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ConsumptionLicenseStatsModel>> GetConsumptionLicenseStatsAsync(int? tenantId = null, int? days = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets count statistics (robots, machines, processes, users). Read more about [getting count information](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Stats_GetCountStats)
        /// </summary>
        /// <return>Count statistics. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<CountStats>> GetCountStatsAsync(System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets count statistics for the jobs in all states. Read more about [getting jobs status count](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Stats_GetJobsStats)
        /// </summary>
        /// <return>Count statistics for the jobs in all states. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<CountStats>> GetJobsStatsAsync(System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets license statistics between the specified dates. Read more about [getting license stats](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Stats_GetLicenseStats)
        /// </summary>
        /// <return>License stats. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<LicenseStatsModel>> GetLicenseStatsAsync(int? tenantId = null, int? days = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets count statistics for connected robot sessions. Read more about [getting count for connected sessions](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Stats_GetSessionsStats)
        /// </summary>
        /// <returns>Sessions stats.</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<CountStats>> GetSessionsStatsAsync(System.Threading.CancellationToken cancellationToken = default);
    }

}
