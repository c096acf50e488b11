using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IRobotsClient
    {
        /// <summary>
        /// Gets all robots. Read more about [getting all robots](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Robots_Get)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>All robots.</returns>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfRobotDto> GetAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Creates a robot. Read more about [creating a robot](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Robots_Create)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>Robot successfully created.</returns>
        System.Threading.Tasks.Task<RobotDto> PostAsync(RobotDto body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a robot. Read more about [getting a robot](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Robots_GetById)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>The robot.</returns>
        System.Threading.Tasks.Task<RobotDto> GetByIdAsync(long key, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Edits a robots. Read more about [editing a robot](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Robots_UpdateById)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>Robot successfully updated.</returns>
        System.Threading.Tasks.Task<RobotDto> PutByIdAsync(long key, RobotDto body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Edits a robots. Read more about [editing a robot](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Robots_PatchById)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>Robot successfully updated.</returns>
        System.Threading.Tasks.Task PatchByIdAsync(long key, RobotDto body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Deletes a robots. Read more about [deleting a robot](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Robots_DeleteById)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>Robot successfully deleted.</returns>
        System.Threading.Tasks.Task DeleteByIdAsync(long key, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Converts the UnattendedSessionRobots to FloatingUnattendedRobots. Read more about [converting a robot to floating](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Robots_ConvertToFloating)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Converting robots to floating finished.</return>
        System.Threading.Tasks.Task ConvertToFloatingAsync(RobotsConvertToFloatingParameters body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Deletes multiple robots. Read more about [deleting robots in bulk](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Robots_DeleteBulk)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Deleting robots finished.</return>
        System.Threading.Tasks.Task DeleteBulkAsync(RobotsDeleteBulkParameters body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all robots, even those that are not directly linked to the current folder. Read more about [getting all robots across folders](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Robots_FindAllAcrossFolders)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>All robots across folders.</return>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfExtendedRobotDto> FindAllAcrossFoldersAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfExtendedRobotDto> GetConfiguredRobotsAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfExtendedRobotDto> GetFolderRobotsByFolderidAndMachineidAsync(long folderId, long machineId, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfKeyValuePairOfStringString> GetMachineNameToLicenseKeyMappingsAsync(string expand = null, string filter = null, string select = null, string orderby = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfRobotDto> GetRobotsForProcessByProcessidAsync(string processId, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfRobotsFromFolderModel> GetRobotsFromFolderByFolderidAsync(long folderId, long? machineId = null, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Retrieves all usernames that are not already associated to a robot
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>List of usernames (possibly empty) that will be returned as a JSON response.</returns>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfString> GetUsernamesAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Toggles the robot enabled status. Read more about [toggling robot enabled status](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Robots_ToggleEnabledStatus)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        System.Threading.Tasks.Task ToggleEnabledStatusAsync(RobotsToggleEnabledStatusParameters body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);
    }

}
