using System.Threading;
using System.Threading.Tasks;

namespace OrchestratorCommon.Orchestrator {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IEnvironmentsClient
    {

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfEnvironmentDto> GetAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<EnvironmentDto> PostAsync(EnvironmentDto body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<EnvironmentDto> GetByIdAsync(long key, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task PutByIdAsync(long key, EnvironmentDto body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteByIdAsync(long key, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task AddRobotByIdAsync(long key, EnvironmentsAddRobotParameters body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RemoveRobotByIdAsync(long key, EnvironmentsRemoveRobotParameters body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task SetRobotsByIdAsync(long key, EnvironmentsSetRobotsParameters body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfInt64> GetRobotIdsForEnvironmentByKeyAsync(long key, string expand = null, string filter = null, string select = null, string orderby = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfRobotDto> GetRobotsForEnvironmentByKeyAsync(long key, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }
}
