/*
 * User entity of one organization with its roles and tenant memberships; RemoveTenant soft-deletes
 * a membership by editing the loaded TenantUser.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PermissionService.Model
{
    public class User
    {
        public Guid Id { get; set; }
        public Guid OrganizationId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public List<Role> Roles { get; set; }
        public List<TenantUser> TenantUsers { get; set; }

        /// <summary>
        /// Removes the user from the tenant (the membership is kept, marked deleted).
        /// </summary>
        public void RemoveTenant(Guid tenantId)
        {
            // TenantUsers must be loaded first, because a null list makes FirstOrDefault throw
            // ArgumentNullException; an unknown tenant id changes nothing.
            var tenantUser = TenantUsers.FirstOrDefault(t => t.TenantsId == tenantId);
            if (tenantUser != null)
            {
                tenantUser.IsDeleted = true;
                tenantUser.LastUpdateTime = DateTime.UtcNow;
            }
        }
    }
}
