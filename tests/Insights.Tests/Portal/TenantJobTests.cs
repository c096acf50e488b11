/*
 * Drives the portal through its HTTP API and its DI-registered controllers, with hosts from
 * PortalHost. One group of tests covers on-premises mode and another the Production cloud mode,
 * which takes organization and tenant from request headers. The first admin call to
 * api/SupportedActions sets up a tenant's default roles, and later tests build on that. One test
 * also starts the provisioning service for the tenant-setup status. The last one lets Quartz run
 * three background jobs every second and polls for their effects in Looker, the data accessor and
 * telemetry.
 */
using System.Net;
using System.Text;
using Insights.Tests.Data;
using Insights.Tests.Permission;
using InsightsPortal;
using InsightsPortal.DataAccess;
using InsightsPortal.JsonCustomFields;
using InsightsProvisioning.Dto;
using InsightsProvisioning.Models;
using LookerCommon;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PermissionService.Controllers;
using PermissionService.Dto;
using Util.Telemetry;
using Xunit;
using static Insights.Tests.Portal.PortalHost;

namespace Insights.Tests.Portal;

// The tenant, permission bootstrap and routing jobs of the portal through its controllers, on premises
// (Development settings) and in the cloud mode, and its background jobs as Quartz runs them.
public class TenantJobTests
{
    /// <summary>
    /// Portal answers wrap their payload in a "result" property; this returns that token.
    /// </summary>
    private static async Task<JToken> ResultAsync(HttpResponseMessage response) => JObject.Parse(await response.Content.ReadAsStringAsync())["result"];

    /// <summary>
    /// Serializes with Newtonsoft.Json to a UTF-8 application/json body.
    /// </summary>
    private static StringContent Json(object body) => new(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

    [Fact]
    public async Task A_new_tenants_first_call_by_its_organization_admin_sets_up_the_five_default_roles()
    {
        await using var host = await PortalHost.StartAsync();
        var viewer = await host.ClientAsync("viewer");
        var admin = await host.ClientAsync();

        // A viewer's first call gets every action denied and sets nothing up, so the admin is
        // still forbidden from listing roles until the admin's own first call to
        // api/SupportedActions.
        Assert.All(await ResultAsync(await viewer.GetAsync("api/SupportedActions")), a => Assert.Equal((int)Access.Deny, (int)a["auth"]));
        Assert.Equal(HttpStatusCode.Forbidden, (await admin.GetAsync("api/Role")).StatusCode); // a viewer sets nothing up

        // After that admin call, six actions are listed and only the dashboard view and the two
        // management actions are allowed. The five default roles then come back in the order
        // shown.
        var actions = await ResultAsync(await admin.GetAsync("api/SupportedActions"));
        Assert.Equal(6, actions.Count());
        Assert.Equal(new[] { "insights:dashboard:view", "insights:management:view", "insights:management:edit" },
            actions.Where(a => (int)a["auth"] == (int)Access.Allow).Select(a => (string)a["action"]));
        Assert.Equal(new[] { "Admin", "Viewer", "Designer", "ROI Viewer", "ROI Editor" },
            JArray.Parse(await admin.GetStringAsync("api/Role")).Select(r => (string)r["name"]));
    }

    [Fact]
    public async Task An_admin_of_two_tenants_made_a_viewer_is_made_admin_again_keeping_the_other_tenants_roles()
    {
        await using var host = await PortalHost.StartAsync();
        var admin = await host.ClientAsync();
        // This first admin call sets up the default roles, so the Viewer looked up in host.Tenant
        // exists.
        await admin.GetAsync("api/SupportedActions");
        var other = Guid.NewGuid();
        // The role and user controllers are resolved from the portal's container and called
        // directly, so the admin can be given roles in a second tenant and demoted in this one
        // without HTTP.
        using (var scope = host.Portal.Services.CreateScope())
        {
            var roles = scope.ServiceProvider.GetRequiredService<IRoleController>();
            var users = scope.ServiceProvider.GetRequiredService<IUserController>();
            await roles.CreateRole(Organization, other, new CreateRoleDto { Name = "Viewer", Actions = new() { "insights:dashboard:view" }, Resource = $"insights/{Organization}/{other}/*" });
            // Picks the tenant's "Viewer" role and turns it into the id-and-name reference a
            // UserDto holds.
            async Task<List<UserRoleDto>> ViewerAsync(Guid tenant) =>
                (await roles.GetRoles(Organization, tenant)).Value.Where(r => r.Name == "Viewer").Select(r => new UserRoleDto { Id = r.Id, Name = r.Name }).ToList();
            await users.CreateUser(Organization, other, new UserDto { Id = Admin, Name = "Ada Admin", Roles = await ViewerAsync(other) });
            await users.UpdateUser(Organization, host.Tenant, Admin, new UserDto { Id = Admin, Name = "Ada Admin", Roles = await ViewerAsync(host.Tenant) });
        }

        // The admin's next call restores the Admin role: the roles in this tenant become Admin and
        // Viewer (sorted), and the Viewer of the other tenant stays among the user's roles.
        Assert.Equal(HttpStatusCode.OK, (await admin.GetAsync("api/SupportedActions")).StatusCode);
        using var after = host.Portal.Services.CreateScope();
        var roleController = after.ServiceProvider.GetRequiredService<IRoleController>();
        var tenantRoles = (await roleController.GetRoles(Organization, host.Tenant)).Value.Select(r => r.Id).ToList();
        var otherViewer = (await roleController.GetRoles(Organization, other)).Value.Single();
        var user = (await after.ServiceProvider.GetRequiredService<IUserController>().GetUser(Organization, host.Tenant, Admin)).Value;
        // user.Roles covers every tenant, so it is filtered to this tenant's role ids before
        // comparing.
        Assert.Equal(new[] { "Admin", "Viewer" }, user.Roles.Where(r => tenantRoles.Contains(r.Id)).Select(r => r.Name).Order());
        Assert.Contains(user.Roles, r => r.Id == otherViewer.Id);
    }

    [Fact]
    public async Task On_premises_the_tenant_setup_status_is_the_provisioning_services()
    {
        // Built without StartAsync because the portal needs the provisioning service's address,
        // which exists only after that service is running.
        await using var host = new PortalHost();
        await host.StartStandInsAsync();
        // The provisioning service runs on Kestrel with a free port and its background jobs off,
        // and uses the same identity server.
        await using var provisioning = new WebApplicationFactory<InsightsProvisioning.Program>().WithWebHostBuilder(b => b
            .UseSetting("urls", "http://127.0.0.1:0")
            .ConfigureLogging(l => l.ClearProviders())
            .ConfigureAppConfiguration((_, c) => c.AddInMemoryCollection(new Dictionary<string, string> { ["Cis:url"] = host.Identity, ["BackgroundJobs:enabled"] = "false" })));
        provisioning.UseKestrel();
        provisioning.StartServer();
        host.StartPortal(new() { ["Provisioning:url"] = provisioning.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First() });
        var admin = await host.ClientAsync();

        // The tenant has no instance yet, so the status is not found.
        var unknown = await admin.GetAsync("api/TenantSetup");
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
        using (var scope = provisioning.Services.CreateScope())
        {
            var context = scope.ServiceProvider.GetRequiredService<TenantInstanceContext>();
            // The seeded Status comes back by name as tenantStatus.
            context.Add(new TenantInstance { TenantId = host.Tenant, OrganizationId = Organization, ServiceType = "insights", Status = ServiceInstanceStatus.ENABLE_REQUESTED, State = ProvisioningStatus.RUNNING });
            await context.SaveChangesAsync();
        }
        Assert.Equal("ENABLE_REQUESTED", (string)(await ResultAsync(await admin.GetAsync("api/TenantSetup")))["tenantStatus"]);
    }

    [Fact]
    public async Task On_premises_licence_and_language_come_from_the_Orchestrator_and_slash_leads_to_the_web_client()
    {
        // RoutingFrontdoorRedirect is turned off, which is why the front-door path below answers
        // 404.
        await using var host = await PortalHost.StartAsync(new() { ["FeatureManagement:RoutingFrontdoorRedirect"] = "false" });
        var admin = await host.ClientAsync();

        // On premises, licence and language come from the Orchestrator entry that PortalHost
        // registered, giving no licence and "ja".
        Assert.False((bool)(await ResultAsync(await admin.GetAsync("api/LicenseStatus")))["isLicensed"]);
        Assert.Equal("ja", (string)await ResultAsync(await admin.GetAsync("api/TenantLanguage")));
        Assert.Contains("\"RUNTIME_ENV\":\"msi\"", await admin.GetStringAsync("env.js"));
        // "/" and the static files under /insights/home are redirected; the client doesn't follow
        // redirects, so the Location header is read.
        Assert.Equal("/insights/home", (await admin.GetAsync("/")).Headers.Location.OriginalString);
        Assert.Equal("/insights/static/js/main.js", (await admin.GetAsync("/insights/home/static/js/main.js")).Headers.Location.OriginalString);
        Assert.Equal(HttpStatusCode.NotFound, (await admin.GetAsync("insightsorg/NewTenant/routing-frontdoor")).StatusCode); // its gate is off
    }

    // The cloud mode outside Development: the front door sends the organization and tenant headers.
    private static async Task<(PortalHost, HttpClient)> StartInTheCloudAsync(Guid? tenant = null)
    {
        var host = await PortalHost.StartAsync(new()
        {
            ["AppSettings:useSsl"] = "false", ["Cis:S2S:clientId"] = "3343d3b8-34d1-49a4-9bec-3cfe398483ab", ["Cis:S2S:clientSecret"] = "insights-s2s-secret",
        }, "Production");
        var client = await host.ClientAsync();
        client.DefaultRequestHeaders.Add("X-UiPath-Internal-AccountId", Organization.ToString());
        client.DefaultRequestHeaders.Add("X-UiPath-Internal-TenantId", (tenant ?? host.Tenant).ToString());
        return (host, client);
    }

    [Fact]
    public async Task In_the_cloud_slash_needs_the_tenant_headers_and_the_front_door_leads_to_the_tenants_home()
    {
        var (host, client) = await StartInTheCloudAsync();
        await using var _ = host;

        // Only the id headers are sent at first, so "/" fails with 400 until the account and
        // tenant name headers are added.
        var missing = await client.GetAsync("/");
        Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
        Assert.StartsWith("One of the required headers is missing", await missing.Content.ReadAsStringAsync());
        client.DefaultRequestHeaders.Add("X-UiPath-Internal-AccountName", "insightsorg");
        client.DefaultRequestHeaders.Add("X-UiPath-Internal-TenantName", "NewTenant");
        // The names go into the home path; the front door answers with the same path on the
        // Orchestrator's base URL. "NewTenant" is the name PortalHost gives its tenant.
        Assert.Equal("/insightsorg/NewTenant/insights_/home", (await client.GetAsync("/")).Headers.Location.OriginalString);
        Assert.Equal(host.Orchestrator + "/insightsorg/NewTenant/insights_/home", (await client.GetAsync("insightsorg/NewTenant/routing-frontdoor")).Headers.Location.OriginalString);
        Assert.Equal("ENABLED", (string)(await ResultAsync(await client.GetAsync("api/TenantSetup")))["tenantStatus"]);
        Assert.Contains("\"RUNTIME_ENV\":\"cloud\"", await client.GetStringAsync("env.js"));
    }

    [Fact]
    public async Task A_tenant_unknown_to_the_Orchestrator_has_no_licence_and_its_language_fails_to_the_error_page()
    {
        var (host, client) = await StartInTheCloudAsync(Guid.NewGuid());
        await using var _ = host;

        // For an unknown tenant the licence call gives 404 with the UnableToFindUserLicense code
        // in error.errorCode, while the language call fails with 500 and the error page text.
        var licence = await client.GetAsync("api/LicenseStatus");
        Assert.Equal(HttpStatusCode.NotFound, licence.StatusCode);
        Assert.Equal((int)ClientErrorCode.UnableToFindUserLicense, (int)JObject.Parse(await licence.Content.ReadAsStringAsync())["error"]["errorCode"]);
        var language = await client.GetAsync("api/TenantLanguage");
        Assert.Equal(HttpStatusCode.InternalServerError, language.StatusCode);
        Assert.Contains("There was a problem processing your request", await language.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Checks the async condition up to 100 times with 200 ms between checks, about 20 seconds in
    /// all, then asserts it once more.
    /// </summary>
    private static async Task WaitForAsync(Func<Task<bool>> condition)
    {
        for (var i = 0; i < 100 && !await condition(); i++)
        {
            await Task.Delay(200);
        }
        Assert.True(await condition());
    }

    [Fact]
    public async Task Quartz_runs_the_background_jobs_that_the_settings_turn_on()
    {
        // JsonCustomField.SchemaType is static and shared by every test in the process, so it's
        // saved here and restored in finally whatever the outcome.
        var schema = JsonCustomField.SchemaType;
        var telemetry = new RecordingTelemetry();
        var data = new RecordingAccessor();
        // Each of the three jobs is enabled with the Quartz cron "* * * * * ?", which fires every
        // second. The recording telemetry client and data accessor replace the real ones, so their
        // effects can be observed.
        await using var host = await PortalHost.StartAsync(new()
        {
            ["BackgroundJobs:enabled"] = "true",
            ["BackgroundJobs:TelemetryJobEnabled"] = "true", ["BackgroundJobs:TelemetryJobCron"] = "* * * * * ?",
            ["BackgroundJobs:TenantUserCleanupJobEnabled"] = "true", ["BackgroundJobs:TenantUserCleanupJobCron"] = "* * * * * ?",
            ["BackgroundJobs:JsonCustomFieldsVisibilityJobEnabled"] = "true", ["BackgroundJobs:JsonCustomFieldsVisibilityJobCron"] = "* * * * * ?",
            // the SQL Server data, which the JSON custom fields visibility job is written for
            ["Snowflake:enabled"] = "false", ["dataSqlServer:connectionString"] = "Server=127.0.0.1;Database=insights",
        }, services: s => s.AddSingleton<ITelemetryClient>(telemetry).AddSingleton<IDataAccessor>(data));
        // Set before the first ClientAsync, which starts the portal and its jobs. Only queries
        // containing "notReady" get a row, with Id 5 and this tenant, so the visibility job has
        // one record to update; every other query gets an empty array.
        data.Answer = query => query.QueryText.Contains("notReady") ? $"[{{\"Id\":5,\"TenantKey\":\"{host.Tenant}\",\"LookerVisibilityAttributeId\":7}}]" : "[]";
        try
        {
            var admin = await host.ClientAsync();
            await admin.GetAsync("api/SupportedActions");
            // The Viewer role's id comes from the roles set up by the admin's first call, and the
            // viewer user is added with that role only.
            var viewerRole = JArray.Parse(await admin.GetStringAsync("api/Role")).Single(r => (string)r["name"] == "Viewer");
            (await admin.PostAsync("api/User", Json(new { id = Viewer, name = "Vic Viewer", roles = new[] { new { id = viewerRole["id"] } } }))).EnsureSuccessStatusCode();
            // The viewer opens a dashboard: Looker gets the viewer and the tenant's group
            var link = await ResultAsync(await (await host.ClientAsync("viewer")).PostAsync("api/DashboardUrl", Json(new { dashboardId = "UiPath-Insights::overview" })));
            (await new HttpClient().GetAsync((string)link["url"])).EnsureSuccessStatusCode();
            (await admin.DeleteAsync($"api/User/{Viewer}")).EnsureSuccessStatusCode();

            // The Looker user is found by the external id built from the viewer's id and the
            // tenant. The first wait lasts until that user is disabled after the delete, the
            // second until an update for Id 5 has been run, and the third until a "Roles" metric
            // is recorded.
            var looker = host.Portal.Services.GetRequiredService<IHttpsLookerClient>();
            var lookerViewer = ApiEndpoints.UserFromExternalUserId(LookerHelpers.GetExternalUserId(Viewer.ToString(), host.Tenant.ToString()));
            await WaitForAsync(async () => (bool)JObject.Parse(await (await looker.GetResponseAsync(lookerViewer, HttpMethod.Get)).Content.ReadAsStringAsync())["is_disabled"]);
            // The recorded lists are copied with ToArray before searching, because the jobs may
            // add to them while they are being read.
            await WaitForAsync(() => Task.FromResult(data.Commands.ToArray().Any(c => c.QueryType == QueryCommandType.Update && c.QueryText.Contains("Id IN (5)"))));
            await WaitForAsync(() => Task.FromResult(telemetry.Metrics.ToArray().Any(m => m.Name == "Roles")));
        }
        finally
        {
            JsonCustomField.SchemaType = schema;
        }
    }
}
