/*
 * Quartz job that reads counts from the permissions database and reports them as telemetry
 * metrics. Execute first counts all users, users with at least one tenant membership, users with
 * none, and roles, then reports per-tenant counts of users holding the Designer or Viewer role.
 * DisallowConcurrentExecution keeps Quartz from running two instances of this job definition at
 * once, so runs never overlap on the shared context.
 */
using System.Linq;
using System.Threading.Tasks;
using PermissionService.Model;
using Quartz;
using Util.Telemetry;

namespace PermissionService.Jobs
{
    [DisallowConcurrentExecution()]
    public class TelemetryJob : IJob
    {
        private readonly PermissionsDbContext _dbContext;
        private readonly ITelemetryClient _telemetry;
        public TelemetryJob(PermissionsDbContext dbContext, ITelemetryClient telemetry)
        {
            _dbContext = dbContext;
            _telemetry = telemetry;
        }

        public Task Execute(IJobExecutionContext context)
        {
            int users = _dbContext.Users.Count();
            // A user with no TenantUsers rows counts as deleted, so ActiveUsers plus DeletedUsers
            // equals Users unless rows change between these separate queries.
            int activeUsers = _dbContext.Users.Count(u => u.TenantUsers.Count > 0);
            int deletedUsers = _dbContext.Users.Count(u => u.TenantUsers.Count == 0);
            int roles = _dbContext.Roles.Count();

            _telemetry.TrackMetric("Users", users);
            _telemetry.TrackMetric("ActiveUsers", activeUsers);
            _telemetry.TrackMetric("DeletedUsers", deletedUsers);
            _telemetry.TrackMetric("Roles", roles);

            // Track RoleUser count in each tenant
            GetRoleUserTelemetryAsync().Wait();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Any query or telemetry failure is caught and reported, so a failure here does not fail
        /// the job; the returned task is always already completed.
        /// </summary>
        private Task GetRoleUserTelemetryAsync()
        {
            try {
                var roles = _dbContext.Users
                        .SelectMany(u => u.Roles)
                        .Where(r => r.Name.Equals("Designer") || r.Name.Equals("Viewer"));

                // Grouping by role name and tenant id yields one metric per pair, e.g. three users
                // with Designer in one tenant give Count 3; roles are reached through users, so a
                // role nobody holds yields no metric.
                var result = from r in roles
                            group r by new { r.Name, r.Tenant.Id } into grp
                            select new {
                                    TenantId = grp.Key.Id,
                                    RoleName = grp.Key.Name,
                                    Count = grp.Count()
                            };

                foreach (var element in result) {
                    var properties = new System.Collections.Generic.Dictionary<string, string>();
                    properties.Add("TenantId", element.TenantId.ToString());
                    properties.Add("RoleName", element.RoleName);
                    properties.Add("Count", element.Count.ToString());

                    _telemetry.TrackMetric("RoleUserCount", element.Count, properties);
                }
            }
            catch (System.Exception e)
            {
                _telemetry.TrackException(e);
                _telemetry.TrackTrace("RoleUser query failed", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Error);
            }

            return Task.CompletedTask;
        }
    }
}
