using System.Collections.Generic;
using Newtonsoft.Json;

namespace OrchestratorCommon.Orchestrator
{
    /// <summary>
    /// Id is nullable, so a tenant without an Id deserializes to null. GetOrchTenantIdAsync turns
    /// that into -1.
    /// </summary>
    public class TenantDto
    {
        [JsonProperty("Id", NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }

        [JsonProperty("Key", NullValueHandling = NullValueHandling.Ignore)]
        public string Key { get; set; }

        [JsonProperty("Name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }
    }

    public class ODataValueOfIEnumerableOfTenantDto
    {
        /// <summary>
        /// "value" is the lowercase key of the OData collection envelope; a different casing would
        /// not bind.
        /// </summary>
        [JsonProperty("value", NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<TenantDto> Value { get; set; }
    }

    public class ODataValueOfString
    {
        [JsonProperty("value", NullValueHandling = NullValueHandling.Ignore)]
        public string Value { get; set; }
    }

    /// <summary>
    /// With NullValueHandling.Ignore, a null Name or Value is left out of the request body instead
    /// of being sent as null.
    /// </summary>
    public class FeatureSettingDto
    {
        [JsonProperty("Name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        [JsonProperty("Value", NullValueHandling = NullValueHandling.Ignore)]
        public string Value { get; set; }
    }

    public class FeatureValuesPerTenantDto
    {
        [JsonProperty("TenantId", NullValueHandling = NullValueHandling.Ignore)]
        public int? TenantId { get; set; }

        [JsonProperty("FeatureSettings", NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<FeatureSettingDto> FeatureSettings { get; set; }
    }

    /// <summary>
    /// A null TenantIds is omitted from the POST body, not sent as an empty list.
    /// </summary>
    public class FeatureSettingsGetBulk
    {
        [JsonProperty("TenantIds", NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<int> TenantIds { get; set; }
    }

    public class ODataResponseOfListOfFeatureValuesPerTenantDto
    {
        [JsonProperty("value", NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<FeatureValuesPerTenantDto> Value { get; set; }
    }

    public class FeatureDefinitionDto
    {
        [JsonProperty("Name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        [JsonProperty("Scope", NullValueHandling = NullValueHandling.Ignore)]
        public FeatureDefinitionDtoScope? Scope { get; set; }
    }

    public class ODataResponseOfListOfFeatureDefinitionDto
    {
        [JsonProperty("value", NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<FeatureDefinitionDto> Value { get; set; }
    }

    /// <summary>
    /// Both collections are omitted from the body when null. Only the ones that are set get sent.
    /// </summary>
    public class UpdateBulkFeaturesParameters
    {
        [JsonProperty("TenantIds", NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<int> TenantIds { get; set; }

        [JsonProperty("FeatureSettings", NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<FeatureSettingDto> FeatureSettings { get; set; }
    }

    public enum EntryPointDataVariationDtoContentType
    {
        Json = 0,
    }
}
