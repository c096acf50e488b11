/*
 * Role entity: a named role of one tenant, applying its actions to Resource for its users; deleted
 * rows are hidden by the query filter.
 */
using System;
using System.Collections.Generic;

namespace PermissionService.Model
{
    public class Role
    {
        public Guid Id { get; set; }
        public Guid OrganizationId { get; set; }
        public Tenant Tenant { get; set; }
        public string Name { get; set; }
        public string Resource { get; set; }
        public bool IsDeleted { get; set; }
        public List<Action> Actions { get; set; }
        public List<User> Users { get; set; }
    }
}
