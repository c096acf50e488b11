using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
[System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
public interface IJobTriggersClient
{
    /// <summary>
    /// Get triggers.
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<ODataValueOfIEnumerableOfJobTriggerDto> GetAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

    /// <summary>
    /// Get triggers for the given job.
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<ODataValueOfIEnumerableOfJobTriggerWithWaitEventsDto> GetWithWaitEventsByJobidAsync(long jobId, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
}
}
