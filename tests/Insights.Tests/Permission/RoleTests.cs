/*
 * Tests the role endpoints of the permission API against a host from PermissionHost.StartAsync.
 * Each test builds bodies with Role, sends them with the host's ReadAsync or SendAsync, and checks
 * the status codes and the returned RoleDto values. The first test follows one role from creation
 * to soft deletion and checks the deleted row in the database. The second checks which bodies are
 * refused with 400 and that a taken name on creation gives 409.
 */
using System.Net;
using PermissionService.Dto;
using Microsoft.EntityFrameworkCore;
using Xunit;
using static Insights.Tests.Permission.PermissionHost;

namespace Insights.Tests.Permission;

public class RoleTests
{
    /// <summary>
    /// Base path of the role endpoints for the organization and tenant imported from
    /// PermissionHost; single roles are addressed as {Roles}/{id}.
    /// </summary>
    private static readonly string Roles = $"api/Role/{Organization}/{Tenant}";

    internal static object Role(string name, string resource = null, params string[] actions) =>
        new { name, resource = resource ?? $"{Scope}/*", actions = actions.Length > 0 ? actions : new[] { "insights:dashboard:view" } };

    [Fact]
    public async Task A_role_is_created_read_updated_and_soft_deleted()
    {
        await using var host = await StartAsync();
        var created = await host.ReadAsync<RoleDto>(HttpMethod.Post, Roles, Role("Viewer"));

        // The action is added to the returned DTO in place, so the same object serves as the PUT
        // body and, further down, as the expected listing.
        created.Actions.Add("insights:dashboard:edit");
        var updated = await host.ReadAsync<RoleDto>(HttpMethod.Put, $"{Roles}/{created.Id}", created);
        // The expected order is creation order followed by the added action, so the update must
        // keep the action order it was sent.
        Assert.Equal(new[] { "insights:dashboard:view", "insights:dashboard:edit" }, updated.Actions);
        Assert.Equal(created, Assert.Single(await host.ReadAsync<RoleDto[]>(HttpMethod.Get, Roles)));

        // After the delete the role is gone from the listing and from GET by id, yet
        // IgnoreQueryFilters still finds exactly one row with IsDeleted set, which is what makes
        // it a soft delete.
        Assert.Equal(HttpStatusCode.NoContent, (await host.SendAsync(HttpMethod.Delete, $"{Roles}/{created.Id}")).StatusCode);
        Assert.Empty(await host.ReadAsync<RoleDto[]>(HttpMethod.Get, Roles));
        Assert.Equal(HttpStatusCode.NotFound, (await host.SendAsync(HttpMethod.Get, $"{Roles}/{created.Id}")).StatusCode);
        Assert.True(host.WithDb(db => db.Roles.IgnoreQueryFilters().Single().IsDeleted));
        // the name is free again
        Assert.Equal(HttpStatusCode.Created, (await host.SendAsync(HttpMethod.Post, Roles, Role("Viewer"))).StatusCode);
    }

    [Fact]
    public async Task Invalid_roles_are_refused_with_400_and_a_taken_name_with_409()
    {
        await using var host = await StartAsync();
        var viewer = await host.ReadAsync<RoleDto>(HttpMethod.Post, Roles, Role("Viewer"));
        await host.ReadAsync<RoleDto>(HttpMethod.Post, Roles, Role("Designer"));

        async Task<HttpStatusCode> Status(HttpMethod method, string path, object body) => (await host.SendAsync(method, path, body)).StatusCode;
        // A second "Viewer" is a conflict, while each body below is refused as invalid: an unknown
        // action, a repeated action, a resource with the wildcard in the middle, a path id that
        // differs from the body's id, and renaming to the taken name "Designer", which gives 400
        // on update rather than the 409 of creation.
        Assert.Equal(HttpStatusCode.Conflict, await Status(HttpMethod.Post, Roles, Role("Viewer")));
        Assert.Equal(HttpStatusCode.BadRequest, await Status(HttpMethod.Post, Roles, Role("A", null, "insights:everything")));
        Assert.Equal(HttpStatusCode.BadRequest, await Status(HttpMethod.Post, Roles, Role("A", null, "insights:roi:view", "insights:roi:view")));
        Assert.Equal(HttpStatusCode.BadRequest, await Status(HttpMethod.Post, Roles, Role("A", "insights/*/x")));
        Assert.Equal(HttpStatusCode.BadRequest, await Status(HttpMethod.Put, $"{Roles}/{Guid.NewGuid()}", viewer));
        viewer.Name = "Designer";
        Assert.Equal(HttpStatusCode.BadRequest, await Status(HttpMethod.Put, $"{Roles}/{viewer.Id}", viewer));
    }
}
