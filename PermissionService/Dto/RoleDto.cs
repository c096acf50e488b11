/*
 * Role transfer object mapped from the model role, with value equality over its four fields.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PermissionService.Dto
{
    public class RoleDto
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("actions")]
        public List<string> Actions { get; set; }

        [JsonProperty("resource")]
        public string Resource { get; set; }

        public static RoleDto FromModel(Model.Role role)
        {
            // Flattens each model action to its Value string, in the model collection's
            // enumeration order.
            return new RoleDto()
            {
                Id = role.Id,
                Name = role.Name,
                Actions = role.Actions.Select(a => a.Value).ToList(),
                Resource = role.Resource
            };
        }

        public override bool Equals(object obj)
        {
            // Actions compare in order, so the same actions listed in a different order make roles
            // unequal. A null Actions on either side makes SequenceEqual throw.
            if (obj is RoleDto role)
                return Id.Equals(role.Id) && Name == role.Name && Actions.SequenceEqual(role.Actions) && Resource == role.Resource;
            return false;
        }

        public override int GetHashCode()
        {
            // Only the action count is hashed, so equal roles always share a hash, while roles
            // that differ only in action names can collide.
            return HashCode.Combine(Id, Name, Actions?.Count, Resource);
        }
    }
}
