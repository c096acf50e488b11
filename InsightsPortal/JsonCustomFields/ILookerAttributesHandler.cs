/*
 * Contract for keeping Looker user attributes in step with JSON custom fields: ids by object type,
 * updates by tenant, and visibility set in bulk.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace InsightsPortal.JsonCustomFields
{
    public interface ILookerAttributesHandler
    {
        Task<SortedDictionary<string, UserAttributeSet>> GetJsonAttributesIds(JsonObjectType objectType);

        Task UpdateLookerAttributes(List<JsonCustomField> customFields, string tenantId);

        Task SetVisibilityInBulk(string tenantKey, IEnumerable<long> visibilityLookerAttributeIds);
    }
}
