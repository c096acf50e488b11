/*
 * Entity Framework context that exposes the TenantInstances table and puts its tables under a
 * default schema, which DatabaseUtils.GetSchema reads from configuration.
 */
using Common.Util;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace InsightsProvisioning.Models
{
    public class TenantInstanceContext : DbContext
    {
        private readonly string Schema;
        /// <summary>
        /// This constructor leaves Schema null, and OnModelCreating passes that null to
        /// HasDefaultSchema.
        /// </summary>
        public TenantInstanceContext(DbContextOptions<TenantInstanceContext> options) : base(options) { }
        public TenantInstanceContext(DbContextOptions<TenantInstanceContext> options, IConfiguration configuration) : base(options)
        {
            Schema = DatabaseUtils.GetSchema(configuration);
        }
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema(Schema);
            base.OnModelCreating(modelBuilder);
        }

        public DbSet<TenantInstance> TenantInstances { get; set; }
    }
}
