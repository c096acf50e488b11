using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Permission
{
    /// <summary>
    /// A user of the permission API, with the roles given to it in a tenant
    /// </summary>
    public class UserDto
    {
        /// <summary>
        /// Id is not nullable, so a response without "id" leaves it at the default Guid.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// There is no NullValueHandling here, so a null Roles list is posted as "roles": null.
        /// </summary>
        [JsonProperty("roles")]
        public List<UserRoleDto> Roles { get; set; }

        /// <summary>
        /// The tenant the user is listed for by the user migration tool (not sent)
        /// </summary>
        [JsonIgnore]
        public string TenantName { get; set; }

        /// <summary>
        /// The user's login name, as the user migration tool lists it (not sent)
        /// </summary>
        [JsonIgnore]
        public string UserName { get; set; }
    }

    public class UserRoleDto
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
