/*
 * Checks the permission service's authorization answers through PermissionHost. The HTTP tests
 * cover single, tenant-relative and bulk checks, and a 400 for resource paths that lack an
 * organization and tenant. One test calls the endpoint policy handler directly on a hand-built
 * HttpContext. Each HTTP test starts its own host with a fresh in-memory database, so roles and
 * users made in one test are not visible to another.
 */
using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using PermissionService;
using PermissionService.AuthZ;
using PermissionService.Dto;
using Xunit;
using static Insights.Tests.Permission.PermissionHost;
using static Insights.Tests.Permission.UserTests;

namespace Insights.Tests.Permission;

public class AuthorizationTests
{
    /// <summary>
    /// The anonymous property names become the JSON keys that the Authorization endpoints read.
    /// </summary>
    private static object Ask(Guid user, string action, string resource) => new { userId = user, action, resource };

    [Fact]
    public async Task A_user_may_do_what_a_role_of_theirs_grants_on_its_resources()
    {
        await using var host = await StartAsync();
        // The viewer role covers only resources under the tenant's dashboards path and grants only
        // the dashboard view action.
        var viewer = await CreateRoleAsync(host, "Viewer", $"{Scope}/dashboards/*", "insights:dashboard:view");
        await AddUserAsync(host, Ada, viewer);

        async Task<Access> Single(string action, string resource) =>
            (await host.ReadAsync<AuthorizationResponse>(HttpMethod.Post, "api/Authorization", Ask(Ada, action, resource), Ada)).Auth;
        Assert.Equal(Access.Allow, await Single("insights:dashboard:view", $"{Scope}/dashboards/7"));
        // Edit is refused because the role does not grant it, although the resource matches.
        Assert.Equal(Access.Deny, await Single("insights:dashboard:edit", $"{Scope}/dashboards/7"));
        // The roi path lies outside the role's dashboards pattern, so the same action is refused
        // there.
        Assert.Equal(Access.Deny, await Single("insights:dashboard:view", $"{Scope}/roi"));
        // A random tenant id puts the same dashboard path outside Scope, so the grant does not
        // reach it.
        Assert.Equal(Access.Deny, await Single("insights:dashboard:view", $"insights/{Organization}/{Guid.NewGuid()}/dashboards/7"));

        // The tenant route takes a resource relative to the tenant in the request headers;
        // "dashboards/7" is allowed, as the full path was.
        var tenant = await host.ReadAsync<AuthorizationResponse>(HttpMethod.Post, "api/Authorization/tenant/insights",
            Ask(Ada, "insights:dashboard:view", "dashboards/7"), Ada);
        Assert.Equal(Access.Allow, tenant.Auth);

        // Bulk answers come back in the order asked; the roi action is refused even on a dashboard
        // resource because no role grants it.
        var bulk = await host.ReadAsync<AuthorizationResponse[]>(HttpMethod.Post, "api/Authorization/bulk", new
        {
            userId = Ada,
            actions = new[] { new { action = "insights:dashboard:view", resource = $"{Scope}/dashboards/1" }, new { action = "insights:roi:view", resource = $"{Scope}/dashboards/1" } }
        }, Ada);
        Assert.Equal(new[] { Access.Allow, Access.Deny }, bulk.Select(r => r.Auth));

        // the policy on the client routes asks the same checkers
        Assert.Equal(HttpStatusCode.Forbidden, (await host.SendAsync(HttpMethod.Get, "api/Role", user: Ada)).StatusCode);
        // Ada, holding only the viewer role, gets 403 on api/Role; an Admin role granting
        // management view over the whole tenant lets the same GET through.
        var admin = await CreateRoleAsync(host, "Admin", $"{Scope}/*", "insights:management:view");
        // The PUT replaces Ada's roles with both roles and is sent as the service, since no user
        // is given.
        await host.ReadAsync<UserDto>(HttpMethod.Put, $"api/User/{Organization}/{Tenant}/{Ada}", User(Ada, viewer, admin));
        // The listing holds the two roles created in this test.
        Assert.Equal(2, (await host.ReadAsync<RoleDto[]>(HttpMethod.Get, "api/Role", user: Ada)).Length);
    }

    /// <summary>
    /// The first resource has an organization segment that is not a Guid; the second, once
    /// formatted, has the organization but no tenant. Both must be refused with 400 rather than
    /// answered with Deny.
    /// </summary>
    [Theory]
    [InlineData("insights/not-an-organization/x")]
    [InlineData("insights/{0}")]
    public async Task A_resource_without_organization_and_tenant_gives_400(string resource)
    {
        await using var host = await StartAsync();
        await AddUserAsync(host, Ada, await CreateRoleAsync(host, "Everything", "insights/*"));

        var response = await host.SendAsync(HttpMethod.Post, "api/Authorization", Ask(Ada, "insights:dashboard:view", string.Format(resource, Organization)), Ada);
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
    }

    [Fact]
    public async Task The_policy_asks_the_actions_of_every_policy_attribute_of_the_endpoint()
    {
        // A bare HttpContext carries the headers and the UserId item that the handler reads; in
        // the hosted service TestAuth sets that item.
        var http = new DefaultHttpContext();
        http.Request.Headers["X-UiPath-Internal-AccountId"] = Organization.ToString();
        http.Request.Headers["X-UiPath-Internal-TenantId"] = Tenant.ToString();
        http.Items["UserId"] = Ada.ToString();
        // The endpoint carries two policy attributes, while the checker below grants only the view
        // action.
        http.SetEndpoint(new Endpoint(null, new EndpointMetadataCollection(
            new PolicyAuthorizeAttribute("insights:management:edit"), new PolicyAuthorizeAttribute("insights:management:view")), "controller and action"));
        var requirement = new PolicyResourceRequirement("insights");
        var context = new AuthorizationHandlerContext(new[] { requirement }, new ClaimsPrincipal(), null);

        // Edit is not granted, so the requirement fails although view is granted: the handler
        // needs every attribute's action, not any one of them.
        await new PolicyAuthorizationHandler(new HttpContextAccessor { HttpContext = http },
            new[] { new Grants("insights:management:view") }, new RecordingTelemetry()).HandleAsync(context);

        Assert.False(context.HasSucceeded);
    }

    /// <summary>
    /// Grants exactly one action for every user and resource.
    /// </summary>
    private class Grants(string granted) : IPermissionChecker
    {
        public Task<bool> IsGrantedAsync(Guid userId, string action, string resource) => Task.FromResult(action == granted);
        public Task<List<bool>> IsGrantedBulkAsync(Guid userId, IList<ActionResource> actionResources) => throw new NotSupportedException();
    }
}
