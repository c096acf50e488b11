/*
 * Tenant entity holding the roles defined for it and its user memberships as TenantUser rows.
 */
using System;
using System.Collections.Generic;

namespace PermissionService.Model
{
    public class Tenant
    {
        public Guid Id { get; set; }
        public Guid OrganizationId { get; set; }
        public List<Role> Roles { get; set; }
        public List<TenantUser> TenantUsers { get; set; }
    }
}
