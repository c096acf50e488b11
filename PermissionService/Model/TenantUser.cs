using System;

namespace PermissionService.Model
{
    /// <summary>
    /// Membership of a user in a tenant. Removing a user only marks it deleted; the cleanup job
    /// passes every change after creation (LastUpdateTime later than TimeProcessed) on to Looker.
    /// </summary>
    public class TenantUser
    {
        /// <summary>
        /// Lets Entity Framework materialize rows; application code uses the public constructor.
        /// </summary>
        private TenantUser()
        {
        }

        public TenantUser(Tenant tenant, User user)
        {
            Tenant = tenant;
            TenantsId = tenant.Id;
            User = user;
            UsersId = user.Id;
            CreationTime = DateTime.UtcNow;
            // Equal to CreationTime so TenantUserCleanupJob skips a new membership until it is
            // first changed.
            LastUpdateTime = CreationTime;
        }

        public Guid TenantsId { get; set; }
        public Tenant Tenant { get; set; }
        public Guid UsersId { get; set; }
        public User User { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DateTime? TimeProcessed { get; set; }

        public bool IsActive()
        {
            return !IsDeleted;
        }

        public void Undelete()
        {
            IsDeleted = false;
            // Moving LastUpdateTime past TimeProcessed queues the membership for
            // TenantUserCleanupJob again.
            LastUpdateTime = DateTime.UtcNow;
        }
    }
}
