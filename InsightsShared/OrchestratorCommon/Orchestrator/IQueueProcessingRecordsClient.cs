using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IQueueProcessingRecordsClient
    {
        /// <summary>
        /// Gets queue processing record by number of last days and queue definition key. Read more about [getting last days queues processing records](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueProcessingRecords_RetrieveLastDaysProcessingRecordsByDaysnoAndQueuedefinitionid)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Queue item. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfQueueProcessingRecordDto> RetrieveLastDaysProcessingRecordsByDaysnoAndQueuedefinitionidAsync(int daysNo, long queueDefinitionId, string expand = null, string filter = null, string select = null, string orderby = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the queue processing status. Read more about [getting queues processing status](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueProcessingRecords_RetrieveQueuesProcessingStatus)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Queue processing status. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfQueueProcessingStatusDto> RetrieveQueuesProcessingStatusAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);
    }

}
