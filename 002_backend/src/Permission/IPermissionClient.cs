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
    }
}
