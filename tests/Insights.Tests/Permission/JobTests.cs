/*
 * Runs TelemetryJob and TenantUserCleanupJob against a host whose Looker client is
 * RecordingLooker, then checks the recorded metrics and the enable and disable calls. The last
 * test changes the database from inside a Looker call. It checks that a membership changed during
 * a cleanup run fails for that user only and is handled on the next run.
 */
using Microsoft.EntityFrameworkCore;
using PermissionService.Jobs;
using Xunit;
using static Insights.Tests.Permission.PermissionHost;
using static Insights.Tests.Permission.UserTests;

namespace Insights.Tests.Permission;

public class JobTests
{
    /// <summary>
    /// Deleting through the User API marks the tenant membership deleted, which is what the jobs
    /// count and clean up.
    /// </summary>
    private static async Task RemoveAsync(PermissionHost host, Guid user) =>
        (await host.SendAsync(HttpMethod.Delete, $"api/User/{Organization}/{Tenant}/{user}")).EnsureSuccessStatusCode();

    [Fact]
    public async Task The_telemetry_job_counts_users_roles_and_role_members()
    {
        await using var host = await StartAsync();
        var designer = await CreateRoleAsync(host, "Designer");
        var viewer = await CreateRoleAsync(host, "Viewer");
        await AddUserAsync(host, Ada, designer);
        await AddUserAsync(host, Bob, viewer);
        await AddUserAsync(host, Cy, viewer);
        await RemoveAsync(host, Cy);

        await host.RunJobAsync<TelemetryJob>();

        // Three users were added and one removed, giving Users 3, ActiveUsers 2, DeletedUsers 1
        // and Roles 2 as the first four metrics in that order.
        Assert.Equal(new[] { ("Users", 3.0), ("ActiveUsers", 2), ("DeletedUsers", 1), ("Roles", 2) }, host.Telemetry.Metrics.Take(4));
        // One RoleUserCount metric is recorded per role, and there are two roles.
        Assert.Equal(2, host.Telemetry.Metrics.Count(m => m.Name == "RoleUserCount"));
    }

    [Fact]
    public async Task The_cleanup_job_disables_removed_users_in_Looker_once()
    {
        await using var host = await StartAsync();
        await AddUserAsync(host, Ada);
        await AddUserAsync(host, Bob);
        await RemoveAsync(host, Bob);

        // Running twice checks that Bob is disabled once: the second run makes no further Looker
        // call, so Updates holds a single entry.
        await host.RunJobAsync<TenantUserCleanupJob>();
        await host.RunJobAsync<TenantUserCleanupJob>();

        Assert.Equal(new[] { (Bob.ToString(), Tenant.ToString(), true) }, host.Looker.Updates);
    }

    [Fact]
    public async Task A_membership_changed_while_the_cleanup_job_runs_is_left_for_its_next_run()
    {
        await using var host = await StartAsync();
        await AddUserAsync(host, Ada);
        await AddUserAsync(host, Bob);
        await RemoveAsync(host, Ada);
        await RemoveAsync(host, Bob);
        // The callback first replaces itself so it fires only once. It then restores the
        // membership of the first user sent to Looker, so the job's later save for that user meets
        // a changed row.
        host.Looker.OnUpdate = () =>
        {
            host.Looker.OnUpdate = () => { };
            var first = Guid.Parse(host.Looker.Updates[0].User);
            host.WithDb(db =>
            {
                // IgnoreQueryFilters is needed because the context's query filter hides the
                // deleted row.
                db.TenantUsers.IgnoreQueryFilters().Single(t => t.UsersId == first).Undelete();
                return db.SaveChanges();
            });
        };

        await host.RunJobAsync<TenantUserCleanupJob>();
        Assert.Contains(("TenantUserCleanupJobProcessingFailedConcurrency", 1.0), host.Telemetry.Metrics);
        Assert.Contains(("TenantUserCleanupJobProcessingSucceeded", 1.0), host.Telemetry.Metrics); // the other user's

        // The restored user is active again, so the next run re-enables them. That gives three
        // updates in all: two disables in the first run and one enable in the second.
        await host.RunJobAsync<TenantUserCleanupJob>();
        Assert.Equal((host.Looker.Updates[0].User, Tenant.ToString(), false), host.Looker.Updates.Last());
        Assert.Equal(3, host.Looker.Updates.Count);
    }
}
