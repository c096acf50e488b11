using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using PermissionService.Dto;

namespace PermissionService.Controllers
{
    /// <summary>
    /// The role calls that the portal makes in process.
    /// </summary>
    public interface IRoleController
    {
        /// <summary>
        /// Only roles whose tenant and organization both match the given ids are returned.
        /// </summary>
        Task<ActionResult<IEnumerable<RoleDto>>> GetRoles(Guid organizationId, Guid tenantId);

        /// <summary>
        /// Rejects a body with an id, and a name already used in the tenant.
        /// </summary>
        Task<ActionResult<RoleDto>> CreateRole(Guid organizationId, Guid tenantId, CreateRoleDto roleDto);
    }
}
