
namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IRolesClient
    {


        /// <summary>
        /// Returns all roles. Read more about [getting all roles](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Roles_GetAll)
        /// </summary>
        /// <return>All roles. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfRoleDto> GetAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Creates a role. Read more about [creating a role](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Roles_Post)
        /// </summary>
        /// <return>Role successfully created. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<RoleDto> PostAsync(RoleDto body = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the details for a role based on its key. Read more about [getting a role by its key](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Roles_GetById)
        /// </summary>
        /// <param name="key">The role key.</param>
        /// <return>The role details. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<RoleDto> GetByIdAsync(int key, string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Updates a role. Read more about [updating a role](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Roles_PutById)
        /// </summary>
        /// <param name="key">The role key.</param>
        /// <return>Role successfully updated. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<RoleDto> PutByIdAsync(int key, RoleDto body = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Deletes a role. Read more about [deleting a role](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Roles_DeleteById)
        /// </summary>
        /// <param name="key">The role key.</param>
        /// <return>Role successfully deleted. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteByIdAsync(int key, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Modifies the users in which the role is assigned to. Assign role to user. Read more about [assigning roles](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Roles_SetUsersById)
        /// </summary>
        /// <param name="key">The role key.</param>
        /// <return>Users successfully modified. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task SetUsersByIdAsync(int key, RolesSetUsersParameters body = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the users ids the role is assigned to. Read more about [getting users IDs](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Roles_GetUserIdsForRoleByKey)
        /// </summary>
        /// <param name="key">The role key.</param>
        /// <return>List of user ids that have the role specified. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfInt64> GetUserIdsForRoleByKeyAsync(int key, string expand = null, string filter = null, string select = null, string orderby = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the users the role is assigned to. Read information about [getting users assigned roles](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Roles_GetUsersForRoleByKey)
        /// </summary>
        /// <param name="key">The role key.</param>
        /// <return>List of users that have the role specified. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfUserDto> GetUsersForRoleByKeyAsync(int key, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default);
    }
}
