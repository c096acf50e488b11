/*
 * Echoes the checked action and resource, with the Access decision serialized under "auth".
 */
using Newtonsoft.Json;

namespace PermissionService.Dto
{
    public class AuthorizationResponse: ActionResource
    {
        [JsonProperty("auth")]
        public Access Auth { get; set; }
    }
}
