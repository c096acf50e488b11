/*
 * A single permission check: the inherited action and resource, plus the user whose access is
 * tested.
 */
using Newtonsoft.Json;
using System;

namespace PermissionService.Dto
{
    public class AuthorizationRequest :ActionResource
    {
        [JsonProperty("userId")]
        public Guid UserId { get; set; }
    }
}
