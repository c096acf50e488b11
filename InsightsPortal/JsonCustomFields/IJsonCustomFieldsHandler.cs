/*
 * Declares reading and updating a tenant's JSON custom fields for a given object type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace InsightsPortal.JsonCustomFields
{
    public interface IJsonCustomFieldsHandler
    {
        public Task<List<JsonCustomField>> GetCustomFields(string tenantId, JsonObjectType objectType);

        public Task UpdateCustomFields(string tenantId, List<JsonCustomField> changedFields, JsonObjectType objectType);
    }
}
