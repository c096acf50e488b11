/*
 * Tests the user endpoints of the permission API, building on the roles that RoleTests.Role
 * describes. CreateRoleAsync and AddUserAsync create the data a test needs through the API. User
 * turns RoleDto values into the id-and-name role references a UserDto carries. The tests cover
 * single and bulk adding and removing, replacing a user's roles, and the 409, 404 and 400 answers.
 * WaitForAsync polls for effects that reach the Looker record of the host after the HTTP response.
 */
using System.Net;
using PermissionService.Dto;
using Xunit;
using static Insights.Tests.Permission.PermissionHost;

namespace Insights.Tests.Permission;

public class UserTests
{
    private static readonly string Users = $"api/User/{Organization}/{Tenant}";

    /// <summary>
    /// Posts a role through the role path directly, because RoleTests keeps its own path field
    /// private.
    /// </summary>
    internal static async Task<RoleDto> CreateRoleAsync(PermissionHost host, string name, string resource = null, params string[] actions) =>
        await host.ReadAsync<RoleDto>(HttpMethod.Post, $"api/Role/{Organization}/{Tenant}", RoleTests.Role(name, resource, actions));

    /// <summary>
    /// Every user body is named "someone"; the test at the next fact shows that the service
    /// replaces the name and email from the identity directory.
    /// </summary>
    internal static UserDto User(Guid id, params RoleDto[] roles) =>
        new() { Id = id, Name = "someone", Roles = roles.Select(r => new UserRoleDto { Id = r.Id, Name = r.Name }).ToList() };

    internal static Task<UserDto> AddUserAsync(PermissionHost host, Guid id, params RoleDto[] roles) =>
        host.ReadAsync<UserDto>(HttpMethod.Post, $"api/User/{Organization}/{Tenant}", User(id, roles));

    [Fact]
    public async Task Users_are_added_edited_and_removed_single_and_bulk()
    {
        await using var host = await StartAsync();
        var viewer = await CreateRoleAsync(host, "Viewer");
        var designer = await CreateRoleAsync(host, "Designer");

        var ada = await AddUserAsync(host, Ada, viewer);
        Assert.Equal(("Ada Admin", "ada@insights.local"), (ada.Name, ada.Email)); // from the identity Directory
        // The bulk add takes an array, here one user without roles and one with Designer, so the
        // listing that follows counts Ada, Bob and Cy.
        await host.ReadAsync<UserDto[]>(HttpMethod.Post, $"{Users}/bulk", new[] { User(Bob), User(Cy, designer) });
        Assert.Equal(3, (await host.ReadAsync<UserDto[]>(HttpMethod.Get, Users)).Length);

        // The PUT body lists only Designer, so the Viewer role Ada had is dropped; the roles are
        // replaced, not merged.
        var edited = await host.ReadAsync<UserDto>(HttpMethod.Put, $"{Users}/{Ada}", User(Ada, designer));
        Assert.Equal("Designer", Assert.Single(edited.Roles).Name);

        // A single delete answers 204 and the bulk delete answers 200, and the bulk delete takes a
        // bare array of user ids as its body.
        Assert.Equal(HttpStatusCode.NoContent, (await host.SendAsync(HttpMethod.Delete, $"{Users}/{Ada}")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await host.SendAsync(HttpMethod.Get, $"{Users}/{Ada}")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await host.SendAsync(HttpMethod.Delete, $"{Users}/bulk", new[] { Bob, Cy })).StatusCode);
        Assert.Empty(await host.ReadAsync<UserDto[]>(HttpMethod.Get, Users));

        // a removed user comes back without roles, and is enabled again in Looker
        var back = await AddUserAsync(host, Ada);
        Assert.Empty(back.Roles);
        // The record is polled for because it may appear after the add has returned.
        await WaitForAsync(() => host.Looker.Updates.Contains((Ada.ToString(), Tenant.ToString(), false)));
    }

    [Fact]
    public async Task A_present_user_gives_409_an_unknown_role_404_and_another_organizations_user_400()
    {
        await using var host = await StartAsync();
        await AddUserAsync(host, Ada);

        // Adding Ada again conflicts, a role id the tenant doesn't know gives 404, and a path with
        // a new organization and tenant gives 400 for the same user body.
        Assert.Equal(HttpStatusCode.Conflict, (await host.SendAsync(HttpMethod.Post, Users, User(Ada))).StatusCode);
        var unknownRole = User(Bob, new RoleDto { Id = Guid.NewGuid(), Name = "Ghost" });
        Assert.Equal(HttpStatusCode.NotFound, (await host.SendAsync(HttpMethod.Post, Users, unknownRole)).StatusCode);
        var otherOrganization = $"api/User/{Guid.NewGuid()}/{Guid.NewGuid()}";
        Assert.Equal(HttpStatusCode.BadRequest, (await host.SendAsync(HttpMethod.Post, otherOrganization, User(Ada))).StatusCode);
    }

    /// <summary>
    /// Checks the condition up to 50 times with 100 ms between checks, about 5 seconds in all, then
    /// asserts it once more so a timeout fails as an xUnit assertion. If the condition first holds
    /// at the third check, two delays have passed.
    /// </summary>
    internal static async Task WaitForAsync(Func<bool> condition)
    {
        for (var i = 0; i < 50 && !condition(); i++)
        {
            await Task.Delay(100);
        }
        Assert.True(condition());
    }
}
