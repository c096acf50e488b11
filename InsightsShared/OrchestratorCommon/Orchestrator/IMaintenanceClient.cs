using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
[System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
public interface IMaintenanceClient
{
    /// <summary>
    /// Ends a maintenance mode
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task EndAsync(int? tenantId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

    /// <summary>
    /// Gets the maintenance status
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<MaintenanceSetting> GetAsync(int? tenantId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

    /// <summary>
    /// Starts a maintenance mode
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task StartAsync(Phase? phase = null, bool? force = null, bool? killJobs = null, int? tenantId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
}
}
