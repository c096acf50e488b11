using Newtonsoft.Json;

namespace InsightsPortal.MetadataContext
{
    public class CustomFieldEntry
    {
        [JsonProperty("metadatatype")]
        public string MetadataType { get; set; }

        /// <summary>
        /// Must be 1..10 for insert, update and delete; the handler throws
        /// ArgumentOutOfRangeException otherwise.
        /// </summary>
        [JsonProperty("customfieldid")]
        public int CustomFieldId { get; set; }

        [JsonProperty("customfieldname")]
        public string CustomFieldName { get; set; }

        // "true"/"false": the handlers parse it (bool.Parse) and bind it as a Boolean parameter
        [JsonProperty("customfieldvisibility")]
        public string CustomFieldVisibility { get; set; }
    }
}
