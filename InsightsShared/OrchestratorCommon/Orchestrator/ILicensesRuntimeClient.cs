using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
[System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
public interface ILicensesRuntimeClient
{
    /// <summary>
    /// Toggle Enabled for License Runtime.
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task ToggleEnabledByKeyAsync(string key, LicensesRuntimeToggleEnabledParameters body = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

    /// <summary>
    /// Get all licenses for runtime.
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<ODataValueOfIEnumerableOfLicenseRuntimeDto> GetLicensesRuntimeByRobottypeAsync(RobotType2 robotType, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
}
}
