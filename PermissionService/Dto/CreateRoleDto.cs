/*
 * RoleDto shape for creation; it declares its own private Id, marked JsonIgnore, beside the
 * inherited Id.
 */
using Newtonsoft.Json;
using System;

namespace PermissionService.Dto
{
    public class CreateRoleDto : RoleDto
    {
        [JsonIgnore]
        private Guid Id { get; set; }
    }
}
