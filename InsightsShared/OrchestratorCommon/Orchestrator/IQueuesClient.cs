using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IQueuesClient
    {
        /// <summary>
        /// Sets the result of a processing transaction. Read more about [setting a transaction result](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Queues_SetTransactionResult)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Transaction result successfully set. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task SetTransactionResultByIdAsync(long key, QueuesSetTransactionResultParameters body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Adds a queue item in the queuek definition specified. Read more about [adding queue items](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Queues_AddQueueItem)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Queue item successfully added. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<QueueItemDto> AddQueueItemAsync(QueuesAddQueueItemParameters body = null, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Bulk adds queue items in the specified queue. Read more about [bulk adding queue items](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Queues_BulkAddQueueItems)
        /// </summary>
        /// <param name="expand">Auto expand all navigation properties.</param>
        /// <param name="select">Select specific properties to include in the response.  If omitted, all properties will be included.</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <returns>Items successfully added.List of items that failed to be added (if any).Bulk operation response.</returns>
        System.Threading.Tasks.Task<BulkOperationResponseDtoOfFailedQueueItemDto> BulkAddQueueItemsAsync(QueuesBulkAddQueueItemsParameters body = null, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Starts a processing transaction on the next available queue item. Read more about [starting a transaction](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Queues_StartTransaction)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>A transaction for a new queue item or no content if there are no queue items left to process. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<QueueItemDto> StartTransactionAsync(QueuesStartTransactionParameters body = null, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);
    }

}
