/*
 * Starts each outside server as its own WebApplication through StandInAsync, points the portal at
 * them through in-memory settings, and builds the portal with WebApplicationFactory.
 * InitializeAsync then calls SupportedActions as Admin, which sets up the tenant's default roles.
 * It gives Admin and Viewer their roles through the portal's own role and user controllers, and
 * logs into the Looker API for direct reads. Tests call the portal with CallAsync or SendAsync,
 * which fetch a token for the given user on every call, and read Looker state with LookerAsync.
 */
using System.Net.Http.Headers;
using System.Text;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PermissionService.Controllers;
using PermissionService.Dto;
using StandIns;
using Xunit;

namespace Insights.Tests.Looker;

/// <summary>
/// The portal's own Program and Startup (Development settings) in a test host, with the identity, Looker, Orchestrator,
/// licence and Snowflake stand-ins on free loopback ports. The licence server is off (the jobs begin behind the licence check,
/// as the code allows). "admin" holds the roles Admin and Designer, "viewer" Viewer.
/// </summary>
public sealed class DashboardHost : IAsyncLifetime
{
    /// <summary>
    /// Fixed ids: Organization and Tenant address the roles and users set up below, and SendAsync
    /// maps Admin to the admin sign-in and any other id to the viewer.
    /// </summary>
    public static readonly Guid Organization = Guid.Parse("5f2b6c1e-8d4a-4b7e-9c3f-1a2d3e4f5a61");
    public static readonly Guid Tenant = Guid.Parse("7a1c9e2b-4d6f-4e8a-b1c3-5d7e9f0a2b43");
    public static readonly Guid Admin = Guid.Parse("5f1c2a64-8a0e-4b8e-9a57-3c1d2b7e9a01");
    public static readonly Guid Viewer = Guid.Parse("7d2e4b19-3c6f-4a0d-8e25-9b1f6c3a7e02");

    /// <summary>
    /// Every started app is kept here so DisposeAsync can stop them all.
    /// </summary>
    private readonly List<WebApplication> _standIns = new();
    private WebApplicationFactory<InsightsPortal.Program> _portal;
    private string _identity;
    private HttpClient _looker;

    public async Task InitializeAsync()
    {
        _identity = await StandInAsync(IdentityServer.Map);
        var looker = await StandInAsync(LookerServer.Map);
        // The base and embed URLs both point at the one Looker app. Only the port of the Snowflake
        // app is used, carried in the user value together with the scheme.
        var settings = new Dictionary<string, string>
        {
            ["Cis:url"] = _identity,
            ["Looker:base_url"] = looker,
            ["Looker:embed_url"] = looker,
            ["CloudPlatform:base_url"] = await StandInAsync(OrchestratorServer.Map),
            ["Licensing:url"] = await StandInAsync(LicensingServer.Map),
            ["FeatureFlags:useLicenseServer"] = "false",
            ["Snowflake:user"] = $"portal;port={new Uri(await StandInAsync(SnowflakeServer.Map)).Port};scheme=http",
        };
        // Logging providers are cleared, so the portal writes no logs to the test output.
        _portal = new WebApplicationFactory<InsightsPortal.Program>().WithWebHostBuilder(b => b
            .ConfigureLogging(l => l.ClearProviders())
            .ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(settings)));

        // The org admin's first call sets up the tenant's default roles and makes them its Admin
        Assert.Equal(HttpStatusCode.OK, (await SendAsync(HttpMethod.Get, "api/SupportedActions", Admin)).StatusCode);
        // Services are taken from a scope that is disposed at the end of InitializeAsync.
        using var scope = _portal.Services.CreateScope();
        var roles = (await scope.ServiceProvider.GetRequiredService<IRoleController>().GetRoles(Organization, Tenant)).Value;
        var users = scope.ServiceProvider.GetRequiredService<IUserController>();
        // Single throws unless exactly one role has the given name, so a missing default role
        // fails setup.
        UserRoleDto Role(string name) => roles.Where(r => r.Name == name).Select(r => new UserRoleDto { Id = r.Id, Name = r.Name }).Single();
        await users.UpdateUser(Organization, Tenant, Admin, new UserDto { Id = Admin, Name = "Ada Admin", Roles = new() { Role("Admin"), Role("Designer") } });
        // Admin, already made a user by the SupportedActions call, is updated, while Viewer is
        // created here.
        await users.CreateUser(Organization, Tenant, new UserDto { Id = Viewer, Name = "Vic Viewer", Roles = new() { Role("Viewer") } });

        // The trailing slash makes relative routes such as login resolve under /api/4.0/.
        _looker = new HttpClient { BaseAddress = new Uri(looker + "/api/4.0/") };
        // Client-credentials login; the returned token becomes the default header used by
        // LookerAsync.
        var login = await _looker.PostAsync("login", new FormUrlEncodedContent(new Dictionary<string, string> { ["client_id"] = "insights-portal", ["client_secret"] = "looker-stand-in-secret" }));
        _looker.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)JObject.Parse(await login.Content.ReadAsStringAsync())["access_token"]);
    }

    private async Task<string> StandInAsync(Action<WebApplication> map)
    {
        // Each server reads StandIns.appsettings.json from the test output directory and binds a
        // free loopback port, whose URL is returned after start.
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "StandIns.appsettings.json"));
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        var app = builder.Build();
        map(app);
        await app.StartAsync();
        _standIns.Add(app);
        return app.Urls.First();
    }

    /// <summary>Calls the portal as the user (signed in at the identity stand-in): status code and the answer's JSON</summary>
    public async Task<(int Status, JObject Answer)> CallAsync(HttpMethod method, string path, Guid user, object body = null)
    {
        var response = await SendAsync(method, path, user, body);
        // JObject.Parse throws unless the body is a JSON object, so non-JSON answers such as a PDF
        // must go through SendAsync.
        return ((int)response.StatusCode, JObject.Parse(await response.Content.ReadAsStringAsync()));
    }

    public async Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, Guid user, object body = null)
    {
        // A new token is fetched for every call; Admin signs in as admin and every other id as
        // viewer.
        var token = await new HttpClient().PostAsync(_identity + "/connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["username"] = user == Admin ? "admin" : "viewer", ["password"] = "insights", ["scope"] = "Insights",
        }));
        var request = new HttpRequestMessage(method, path);
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", (string)JObject.Parse(await token.Content.ReadAsStringAsync())["access_token"]);
        if (body != null)
        {
            // Newtonsoft keeps the anonymous object's member names as written.
            request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }
        return await _portal.CreateClient().SendAsync(request);
    }

    /// <summary>Reads Looker's own answer (admin API session)</summary>
    public async Task<JToken> LookerAsync(string route) => JToken.Parse(await _looker.GetStringAsync(route));

    public async Task DisposeAsync()
    {
        // The portal is disposed first, then the servers it calls.
        await _portal.DisposeAsync();
        foreach (var app in _standIns)
        {
            await app.DisposeAsync();
        }
    }
}
