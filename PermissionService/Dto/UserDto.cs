/*
 * User transfer object mapped from the model user, with value equality over id, name, email and
 * role list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PermissionService.Dto
{
    public class UserDto
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("roles")]
        public List<UserRoleDto> Roles { get; set; }

        public static UserDto FromModel(Model.User user)
        {
            // A null model role collection becomes an empty list, so Roles is never null on DTOs
            // built here.
            return new UserDto()
            {
                Id = user.Id,
                Name = user.Name,
                Email = user.Email,
                Roles = user.Roles == null ? new List<UserRoleDto>() : user.Roles.Select(r => UserRoleDto.FromModel(r)).ToList()
            };
        }

        public override bool Equals(object obj)
        {
            // Roles compare in order through UserRoleDto.Equals, so the same roles reordered are
            // unequal. A null Roles on either side throws.
            if (obj is UserDto user)
                return Id.Equals(user.Id) && Name == user.Name && Email == user.Email && Roles.SequenceEqual(user.Roles);
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes only the role count, like RoleDto does for actions: equal users match, but
            // different role lists of the same length can collide.
            return HashCode.Combine(Id, Name, Email, Roles?.Count);
        }
    }
}
