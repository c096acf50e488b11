/*
 * Checks that LicenseChecker can turn a role's grant into Deny. The same Designer role with view
 * and edit allows editing with the licence-server flag off and denies it with the flag on. View
 * stays allowed either way.
 */
using PermissionService.Dto;
using Xunit;
using static Insights.Tests.Permission.PermissionHost;
using static Insights.Tests.Permission.UserTests;

namespace Insights.Tests.Permission;

public class LicenseTests
{
    [Theory]
    [InlineData(false, Access.Allow)] // behind the check: the licence server turned off, as the code allows
    [InlineData(true, Access.Deny)] // the licence stand-in refuses every designer session
    public async Task Editing_dashboards_needs_a_designer_licence(bool useLicenseServer, Access edit)
    {
        await using var host = await StartAsync(useLicenseServer);
        await AddUserAsync(host, Ada, await CreateRoleAsync(host, "Designer", null, "insights:dashboard:view", "insights:dashboard:edit"));

        var answers = await host.ReadAsync<AuthorizationResponse[]>(HttpMethod.Post, "api/Authorization/bulk", new
        {
            userId = Ada,
            actions = new[] { "insights:dashboard:edit", "insights:dashboard:view" }.Select(action => new { action, resource = $"{Scope}/*" })
        }, Ada);
        // Answers follow request order: edit first, then view.
        Assert.Equal(new[] { edit, Access.Allow }, answers.Select(a => a.Auth));
    }
}
