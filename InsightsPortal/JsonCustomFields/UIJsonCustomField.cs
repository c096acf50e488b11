/*
 * Describes one JSON custom field for the UI, mapping each property to a lowercase JSON name; only
 * Name and Type are nullable.
 */
using Newtonsoft.Json;

namespace InsightsPortal.JsonCustomFields
{
    public class UIJsonCustomField
    {
        [JsonProperty("name")]
        public string? Name { get; set; }
        [JsonProperty("type")]
        public string? Type { get; set; }
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
        [JsonProperty("common")]
        public bool Common { get; set; }
        [JsonProperty("status")]
        public JsonEtlStatus Status { get; set; }
    }
}
