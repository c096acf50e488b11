using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
[System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
public interface ILicensingClient
{
    /// <summary>
    /// Used to acquire a robot consumption license
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<LicenseResultDto> AcquireAsync(ConsumptionLicenseDto body = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

    /// <summary>
    /// Releases a robot consumption license
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<LicenseResultDto> ReleaseAsync(ConsumptionLicenseDto body = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
}
}
