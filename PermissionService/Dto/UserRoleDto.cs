/*
 * A role reference holding only id and name, nested in UserDto and built from the model role.
 */
using Newtonsoft.Json;
using PermissionService.Model;
using System;

namespace PermissionService.Dto
{
    public class UserRoleDto
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public static UserRoleDto FromModel(Role role)
        {
            return new UserRoleDto()
            {
                Id = role.Id,
                Name = role.Name
            };
        }
        public override bool Equals(object obj)
        {
            // UserDto relies on this value equality when comparing role lists with SequenceEqual.
            if (obj is UserRoleDto role)
                return Id.Equals(role.Id) && Name == role.Name;
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes exactly the two fields Equals compares, which keeps hashing and equality
            // consistent.
            return HashCode.Combine(Id, Name);
        }
    }
}
