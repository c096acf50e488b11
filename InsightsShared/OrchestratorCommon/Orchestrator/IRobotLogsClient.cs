using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IRobotLogsClient
    {
        /// <summary>
        /// Gets robot logs. Read more about [getting robot logs](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/RobotLogs_Get)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">Folder identifier.</param>
        /// <returns>The robot logs.</returns>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfLogDto> GetAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the count of robot logs. Read more about [getting the count of robot logs](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/RobotLogs_GetTotalCount)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">Folder identifier.</param>
        /// <returns>The count of robot logs.</returns>
        System.Threading.Tasks.Task<ODataValueOfInt64> GetTotalCountAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Generates robot logs file. Read more about [generating robot logs file](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/RobotLogs_Reports)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">Folder identifier.</param>
        /// <returns>Robot logs file.</returns>
        System.Threading.Tasks.Task<FileResponse> ReportsAsync(string fileNameSubject = null, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);
    }

}
