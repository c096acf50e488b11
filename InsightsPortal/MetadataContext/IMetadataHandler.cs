/*
 * Contract for a tenant's process and queue metadata and the custom fields defined on it. The
 * generic update takes a list of entries of the kind named by MetadataType, and
 * EnsureMetadataPayload takes the same list and type. The custom field calls are keyed by tenant
 * and metadata type, and most of the writes answer with a boolean.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace InsightsPortal.MetadataContext
{
    public interface IMetadataHandler
    {
        void EnsureMetadataPayload<T>(List<T> payload, MetadataType metadataType);

        Task<bool> UpdateMetadataAsync<T>(string accountId, string tenantId, List<T> metadata, MetadataType metadataType);

        Task<List<ProcessMetadataEntry>> GetProcessMetadataAsync(string accountId, string tenantId);

        Task<List<QueueMetadataEntry>> GetQueueMetadataAsync(string accountId, string tenantId);

        Task<bool> IsMetadataSetAsync(string tenantId, MetadataType metadataType);

        Task<List<CustomFieldEntry>> GetCustomFieldsAsync(string tenantId, MetadataType metadataType);

        Task<List<CustomFieldEntry>> GetAllCustomFieldsAsync(string tenantId);

        Task<bool> InsertCustomFieldAsync(string tenantId, MetadataType metadataType, CustomFieldEntry payload);

        Task<bool> UpdateCustomFieldAsync(string tenantId, MetadataType metadataType, CustomFieldEntry payload);

        Task<bool> DeleteCustomFieldAsync(string tenantId, MetadataType metadataType, int customFieldId);
    }
}
