/*
 * Declares per-tenant storage of JSON custom fields for an object type. It covers reading all
 * fields or only the configured ones, updating fields, seeding metadata from user attribute sets,
 * and checking whether an object type is initialized.
 */
namespace InsightsPortal.JsonCustomFields
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IJsonCustomFieldsDB
    {
        public Task<List<JsonCustomField>> GetAllFieldsFromDB(string tenantKey, JsonObjectType objectType);

        public Task<List<JsonCustomField>> GetConfiguredFields(string tenantKey, JsonObjectType objectType);

        public Task UpdateFields(
            string tenantKey,
            List<JsonCustomField> fieldsToUpdate);

        public Task InitializeMetadata(List<UserAttributeSet> userAttributeSets);

        public Task<bool> IsInitialized(JsonObjectType objectType);
    }
}
