using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IQueueItemsClient
    {
        /// <summary>
        /// Gets all queues items. Read more about [getting all queues items](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueItems_GetAll)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>All queues items. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfQueueItemDto> GetAsync(System.Collections.Generic.IEnumerable<string> mandatoryPermissions = null, System.Collections.Generic.IEnumerable<string> atLeastOnePermissions = null, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a queue item by its key. Data related to queue item is returned. Read more about [getting queues item by id](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueItems_GetById)
        /// </summary>
        /// <param name="key">The queuk item key.</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>The queue item. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<QueueItemDto> GetByIdAsync(long key, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Deletes a queue item based on key. Read more about [deleting a queue item](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueItems_DeleteById)
        /// </summary>
        /// <param name="key">The queue item key.</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Queue item successfully deleted. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteByIdAsync(long key, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Edits a queue item based on key. Data related to queue item is updated. Read more about [editing a queue item](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueItems_PutById)
        /// </summary>
        /// <param name="key">The queue item key.</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Queue item successfully edited. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task PutByIdAsync(long key, QueueItemDataDto body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the last transaction associated with the specified queue item. The transaction result is considered to be the latest one. Read more about [getting the last transaction based on a queuek item key](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueItems_GetItemLastRetry)
        /// </summary>
        /// <param name="key">The queue item key.</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>The transaction for the queue item. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<QueueItemDto> GetItemLastRetryByIdAsync(long key, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the last transaction associated with the queue item specified. Details about the transaction are provided. Read more about [getting transaction history based on an existing queue item](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueItems_GetItemProcessingHistory)
        /// </summary>
        /// <param name="key">The queue item key.</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Queue item processing history. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfQueueItemDto> GetItemProcessingHistoryByIdAsync(long key, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Sets the progress of the transaction related to the queue item specified. Read more about [setting the progress of a transaction](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueItems_SetTransactionProgress)
        /// </summary>
        /// <param name="key">The queue item key.</param>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Transaction progress successfully set. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task SetTransactionProgressByIdAsync(long key, QueueItemsSetTransactionProgressParameters body = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all reviewers for all queues items. Read more about [getting all reviewers](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueItems_GetReviewers)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>All reviewers for all queues items. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfSimpleUserDto> GetReviewersAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Bulk deletes queue items. Read more about [deleting queues items in bulk](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueItems_BulkDelete)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Bulk operation finished. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<BulkOperationResponseDtoOfInt64> DeleteBulkAsync(QueueItemDeleteBulkRequest body = null, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Sets reviewer for queue items. Read more about [setting queue items reviewer](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueItems_SetItemReviewer)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Bulk operation finished. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<BulkOperationResponseDtoOfInt64> SetItemReviewerAsync(QueueItemsSetItemReviewerParameters body = null, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Sets the review status for queue items. Read more about [setting the review status](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueItems_SetItemReviewStatus)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Bulk operation finished. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<BulkOperationResponseDtoOfInt64> SetItemReviewStatusAsync(QueueItemsSetItemReviewStatusParameters body = null, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Unsets the reviewer of a set of queue items. Read more about [unsetting the reviewer of a queue item](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/QueueItems_UnsetItemReviewer)
        /// </summary>
        /// <param name="x_UIPATH_OrganizationUnitId">The key of the current folder (organization unit).</param>
        /// <return>Bulk operation finished. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<BulkOperationResponseDtoOfInt64> UnsetItemReviewerAsync(QueueItemsUnsetItemReviewerParameters body = null, string expand = null, string select = null, long? x_UIPATH_OrganizationUnitId = null, System.Threading.CancellationToken cancellationToken = default);
    }

}
