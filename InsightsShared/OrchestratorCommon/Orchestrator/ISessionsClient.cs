using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface ISessionsClient
    {
        /// <summary>
        /// Gets all sessions. Data related to sessions is returned. Read more about [getting sessions](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Sessions_Get)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>All sessions. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfSessionDto> GetAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Toggles machine sessions debug mode. Read more about [toggling machine sessions debug mode](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Sessions_ToggleMachineSessionDebugModeById)
        /// </summary>
        /// <return>Machine session debug mode set.</return>
        System.Threading.Tasks.Task ToggleMachineSessionDebugModeByIdAsync(long key, SessionsToggleMachineSessionDebugModeParameters body = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all session related to the global unique identifier provided. Read more about [getting sessions by GUID](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Sessions_GetGlobalSessions)
        /// </summary>
        /// <return>All sessions. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfSessionDto> GetGlobalSessionsAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all active sessions, for attended runtimes and for unattended runtimes. Read more about [getting machine sessions](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Sessions_GetMachineSessionRuntimes)
        /// </summary>
        /// <return>All active sessions for attended runtimes, for unattended runtimes. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfMachineSessionRuntimeDto> GetMachineSessionRuntimesAsync(RuntimeType? runtimeType = null, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all active sessions, for attended runtimes and unattended runtimes from a folder the robot is assigned to. Read more about [getting machine sessions by folder](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Sessions_GetMachineSessionRuntimesByFolderId)
        /// </summary>
        /// <return>All active sessions for attended runtimes, for unattended runtimes. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfMachineSessionRuntimeDto> GetMachineSessionRuntimesByFolderIdAsync(long folderId, long? robotId = null, RuntimeType2? runtimeType = null, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all sessions of the machine specifed. Read more about [getting sessions by machine](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Sessions_GetMachineSessionsByKey)
        /// </summary>
        /// <return>All sessions of the machine. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfMachineSessionDto> GetMachineSessionsByKeyAsync(long key, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Retrieves all usernames that are associated to a session
        /// </summary>
        /// <returns>List of usernames (possibly empty) that will be returned as a JSON response.</returns>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfString> GetUsernamesAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default);
    }

}
