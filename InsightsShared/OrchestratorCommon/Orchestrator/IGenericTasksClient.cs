using System.Threading;
using System.Threading.Tasks;

namespace OrchestratorCommon.Orchestrator {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IGenericTasksClient
    {
        Task CompleteTaskAsync(TaskCompletionRequest body = null, long? x_UIPATH_OrganizationUnitId = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<TaskDataDto> CreateTaskAsync(TaskCreateRequest body = null, long? x_UIPATH_OrganizationUnitId = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<TaskDataDto> GetTaskDataByIdAsync(long? taskId = null, long? x_UIPATH_OrganizationUnitId = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Saves and reassigns an action.
        /// </summary>
        /// <param name="body">The request for reassigning the action.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task SaveAndReassignTaskAsync(TaskSaveAndReassignmentRequest body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        Task SaveTaskDataAsync(TaskDataSaveRequest body = null, long? x_UIPATH_OrganizationUnitId = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
