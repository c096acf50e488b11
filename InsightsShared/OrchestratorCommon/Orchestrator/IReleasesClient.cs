using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IReleasesClient
    {
        /// <summary>
        /// Gets all processes (releases). Read more about [getting all releases](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Releases_GetAll)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>All processes (releases). </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfReleaseDto> GetAsync(System.Collections.Generic.IEnumerable<string> mandatoryPermissions = null, System.Collections.Generic.IEnumerable<string> atLeastOnePermissions = null, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Creates a process (release). Read more about [creating a release](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Releases_Post)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Release created. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ReleaseDto> PostAsync(ReleaseDto body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a process (release) based on its key. Release details are returned. Read more about [getting a release by its key](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Releases_GetById)
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>The process (release) details. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ReleaseDto> GetByIdAsync(long key, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Updates a process (release). Read more about [updating a release](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Releases_PatchById)
        /// </summary>
        /// <param name="key">The release key.</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Release updated. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task PatchByIdAsync(long key, ReleaseDto body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Edits a process (release). Read more about [editing a release](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Releases_PutById)
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Release updated. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ReleaseDto> PutByIdAsync(long key, ReleaseDto body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Deletes a process (release). Read more about [deleting a release](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Releases_DeleteById)
        /// </summary>
        /// <param name="key">The release key.</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>The release was deleted. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteByIdAsync(long key, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Rolls back the process related to a process version. Read more about [rolling back to a previous release version](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Releases_RollbackToPreviousReleaseVersion)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>New release key to which the process was rolled back. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfInt64> RollbackToPreviousReleaseVersionByIdAsync(long key, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Updates the process to the latest package version. Read more about [updating a release to the latest package version](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Releases_UpdateToLatestPackageVersion)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>New process key for which the new package version is used. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfInt64> UpdateToLatestPackageVersionByIdAsync(long key, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Updates the process to a specific package version. Read more about [updating a release to a specific package version](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Releases_UpdateToSpecificPackageVersion)
        /// </summary>
        /// <param name="key">The release key.</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>New process key for which the new package version is used. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfInt64> UpdateToSpecificPackageVersionByIdAsync(long key, ReleasesUpdateToSpecificPackageVersionParameters body = null, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Bulk updates processes to the latest versions. Read more about [updating a release to the latest package version in bulk](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Releases_UpdateToLatestPackageVersionBulk)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Bulk operation finished. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<BulkOperationResponseDtoOfInt64> UpdateToLatestPackageVersionBulkAsync(ReleasesUpdateToLatestPackageVersionBulkParameters body = null, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);
    }

}
