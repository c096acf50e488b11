using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface ITaskActivitiesClient
    {

        /// <summary>
        /// Get all task activities. Read more about [getting task activities](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/TaskActivities_GetByTaskId)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>All task activities.</returns>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfTaskActivityDto> GetByTaskIdAsync(long taskId, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);
    }

}
