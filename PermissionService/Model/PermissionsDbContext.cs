/*
 * Maps the permission entities for EF Core: five sets, a default schema, a unique action value, a
 * composite key for tenant memberships and soft-delete filters.
 */
using Microsoft.EntityFrameworkCore;

namespace PermissionService.Model
{
    /// <summary>
    /// The permission store (schema insightspermissions, fixed by the portal's migrations).
    /// Deleted roles and removed tenant users are filtered out of every query.
    /// </summary>
    public class PermissionsDbContext : DbContext
    {
        public PermissionsDbContext(DbContextOptions<PermissionsDbContext> options) : base(options)
        {
        }

        public DbSet<Action> Actions { get; set; }
        public DbSet<Role> Roles { get; set; }
        public DbSet<Tenant> Tenants { get; set; }
        public DbSet<TenantUser> TenantUsers { get; set; }
        public DbSet<User> Users { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("insightspermissions");

            // Saving a second Action whose Value is already stored fails at SaveChanges.
            modelBuilder.Entity<Action>().HasIndex(a => a.Value).IsUnique();

            // PermissionChecker's SelectMany and Include never see deleted roles; reading them
            // needs IgnoreQueryFilters.
            modelBuilder.Entity<Role>().HasQueryFilter(r => !r.IsDeleted);

            modelBuilder.Entity<TenantUser>(b =>
            {
                b.ToTable("TenantUser");
                // There is one row per tenant and user pair, so a removed member comes back
                // through TenantUser.Undelete rather than a new row.
                b.HasKey(t => new { t.TenantsId, t.UsersId });
                // Updates carry the original IsDeleted in their WHERE clause, so a concurrent
                // change to it makes SaveChanges throw DbUpdateConcurrencyException.
                b.Property(t => t.IsDeleted).IsConcurrencyToken();
                b.HasOne(t => t.Tenant).WithMany(t => t.TenantUsers).HasForeignKey(t => t.TenantsId);
                b.HasOne(t => t.User).WithMany(u => u.TenantUsers).HasForeignKey(t => t.UsersId);
                b.HasQueryFilter(t => !t.IsDeleted);
            });
        }
    }
}
