/*
 * An action and resource pair with lowercase JSON names, inherited by the single-check request and
 * response.
 */
using Newtonsoft.Json;

namespace PermissionService.Dto
{
    public class ActionResource
    {
        [JsonProperty("action")]
        public string Action { get; set; }

        [JsonProperty("resource")]
        public string Resource { get; set; }
    }
}
