/*
 * UI payload for one JSON object: its name, its queue JSON type, and the list of custom fields
 * defined on it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace InsightsPortal.JsonCustomFields
{
    public class UIJsonObject
    {
        [JsonProperty("objectName")] public string ObjectName { get; set; }

        [JsonProperty("queueJsonType")] public string QueueJsonType { get; set; }

        [JsonProperty("fields")] public List<UIJsonCustomField> Fields { get; set; }
    }
}
