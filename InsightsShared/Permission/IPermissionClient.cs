using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Permission
{
    /// <summary>
    /// Client of the permission API of the Insights portal
    /// </summary>
    public interface IPermissionClient
    {
        /// <summary>
        /// The permission users of a tenant (GET api/User/{organizationId}/{tenantId})
        /// </summary>
        Task<ICollection<UserDto>> GetUsersAsync(Guid organizationId, Guid tenantId);

        /// <summary>
        /// The roles of a tenant (GET api/Role/{organizationId}/{tenantId})
        /// </summary>
        Task<ICollection<UserRoleDto>> GetRolesAsync(Guid organizationId, Guid tenantId);

        /// <summary>
        /// Adds users with their roles to a tenant (POST api/User/{organizationId}/{tenantId}/bulk)
        /// </summary>
        Task<ICollection<UserDto>> BulkCreateUsersAsync(Guid organizationId, Guid tenantId, ICollection<UserDto> users);
    }
}
