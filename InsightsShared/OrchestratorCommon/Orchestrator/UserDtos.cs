/*
 * Maps Orchestrator user and role OData JSON with Newtonsoft.Json. The entity classes bind each
 * property to its exact JSON name, and each ODataValueOf wrapper holds a collection under the
 * lowercase value key of an OData collection response.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace OrchestratorCommon.Orchestrator
{
    /// <summary>
    /// With NullValueHandling.Ignore, a null property is left out when written, and a JSON null
    /// leaves the property unset when read.
    /// </summary>
    public class UserDto
    {
        /// <summary>The user's key: its id at the identity server.</summary>
        [JsonProperty("Key", NullValueHandling = NullValueHandling.Ignore)]
        public string Key { get; set; }

        [JsonProperty("UserName", NullValueHandling = NullValueHandling.Ignore)]
        public string UserName { get; set; }

        [JsonProperty("FullName", NullValueHandling = NullValueHandling.Ignore)]
        public string FullName { get; set; }

        [JsonProperty("EmailAddress", NullValueHandling = NullValueHandling.Ignore)]
        public string EmailAddress { get; set; }

        /// <summary>User, Robot, DirectoryUser, DirectoryGroup, ...</summary>
        [JsonProperty("Type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        /// <summary>The names of the user's roles.</summary>
        [JsonProperty("RolesList", NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<string> RolesList { get; set; }
    }

    /// <summary>
    /// Receives the body of a GET odata/Users call; Value stays null when the body has no value
    /// key.
    /// </summary>
    public class ODataValueOfIEnumerableOfUserDto
    {
        [JsonProperty("value", NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<UserDto> Value { get; set; }
    }

    /// <summary>
    /// Only Name is mapped, so any other role fields in the JSON are dropped when it is read.
    /// </summary>
    public class RoleDto
    {
        [JsonProperty("Name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }
    }

    /// <summary>
    /// Same wrapper shape as the user list, holding roles under the value key.
    /// </summary>
    public class ODataValueOfIEnumerableOfRoleDto
    {
        [JsonProperty("value", NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<RoleDto> Value { get; set; }
    }

    /// <summary>Named by IRolesClient.SetUsersByIdAsync, which is not called.</summary>
    public class RolesSetUsersParameters
    {
    }

    /// <summary>Named by IRolesClient.GetUserIdsForRoleByKeyAsync, which is not called.</summary>
    public class ODataValueOfIEnumerableOfInt64
    {
    }
}
