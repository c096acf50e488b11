using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface ITaskCatalogsClient
    {
        /// <summary>
        /// Get all task catalogs. Read more about [getting task catalogs](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/TaskCatalogs_Get)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>All task catalogs.</returns>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfTaskCatalogDto> GetAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Get task catalog by Id. Read more about [getting task catalogs by id](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/TaskCatalogs_GetById)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>Task catalog.</returns>
        System.Threading.Tasks.Task<TaskCatalogDto> GetByIdAsync(long key, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Updates a task catalog. Read more about [updating a task catalog](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/TaskCatalogs_UpdateTaskCatalogById)
        /// </summary>
        /// <param name="key">The task catalog id.</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        System.Threading.Tasks.Task UpdateTaskCatalogByIdAsync(long key, TaskCatalogRequest body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Creates a task catalog. Read more about [creating a task catalog](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/TaskCatalogs_CreateTaskCatalog)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>Task catalog.</returns>
        System.Threading.Tasks.Task<TaskCatalogDto> CreateTaskCatalogAsync(TaskCatalogRequest body = null, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Get folders for task catalog by Id. Read more about [getting folders for task catalogs by id](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/TaskCatalogs_GetFoldersForTaskCatalogById)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>Task catalog.</returns>
        System.Threading.Tasks.Task<AccessibleFoldersDto> GetFoldersForTaskCatalogByIdAsync(long id, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all task catalogs from a folder. Read more about [getting task catalogs with specific permissions](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/TaskCatalogs_GetTaskCatalogsFromFoldersWithPermissions)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>The task catalogs.</returns>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfTaskCatalogDto> GetTaskCatalogsFromFoldersWithPermissionsAsync(System.Collections.Generic.IEnumerable<string> mandatoryPermissions = null, long? excludeFolderId = null, bool? distinctBySelect = null, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Shares the task catalog to folder / folders. Read more about [sharing qask catalog to folders](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/TaskCatalogs_ShareToFolders)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        System.Threading.Tasks.Task ShareToFoldersAsync(TaskCatalogFoldersShareDto body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);
    }

}
