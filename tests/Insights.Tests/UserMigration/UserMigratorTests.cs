/*
 * Tests the user migration tool against three web apps on loopback ports: an identity server, an
 * Orchestrator server and the permission service's controllers. InitializeAsync starts them,
 * writes a settings file pointing at them, registers the S2S client, creates the Viewer and
 * Designer roles for Tenant and adds Bob. One test calls UserMigrator in process through
 * ClientHelper. The others run the built tool as a child process with scripted standard input and
 * the settings file. xUnit runs InitializeAsync and DisposeAsync around each test, so each test
 * starts from fresh servers.
 */
using System.Diagnostics;
using System.Text;
using Insights.Tests.Permission;
using InstallerCommon.Logging;
using LookerCommon;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PermissionService.Controllers;
using PermissionService.Directory;
using PermissionService.Dto;
using PermissionService.Exceptions;
using PermissionService.Model;
using StandIns;
using UiPath.Insights.Setup.Domain.Model.Identity;
using UiPath.Insights.Setup.ServiceAccess.Service;
using UserMigrationTool;
using Util.Telemetry;
using Xunit;

namespace Insights.Tests.UserMigration;

// The tool against the identity and Orchestrator stand-ins and the permission service's controllers (in-memory
// database, S2S tokens of the identity stand-in), each on a loopback port.
public class UserMigratorTests : IAsyncLifetime
{
    /// <summary>
    /// The token and the secret are used both in the identity server's settings and by the
    /// migrator, so the two must match.
    /// </summary>
    private const string Token = "installation-token", ClientId = "3343d3b8-34d1-49a4-9bec-3cfe398483ab", Secret = "s2s-secret";
    /// <summary>
    /// Static, so the ids are the same for every test; each test's permission database is new,
    /// though.
    /// </summary>
    private static readonly Guid Tenant = Guid.NewGuid(), Ada = Guid.NewGuid(), Vic = Guid.NewGuid(), Bob = Guid.NewGuid();
    /// <summary>
    /// Every started app, so DisposeAsync can stop them all.
    /// </summary>
    private readonly List<WebApplication> _apps = new();
    private readonly string _settingsFile = Path.GetTempFileName();
    private MigrateUsersContext _context;

    public async Task InitializeAsync()
    {
        // Default: ada designs, vic and bob view (bob is in the permission service already), a robot and a group.
        // Other: Insights is not set up for it in the permission service (no roles there).
        var identity = await StartAsync(IdentityServer.Map, $$"""{ "Identity": { "InstallationToken": "{{Token}}", "Clients": { "{{ClientId}}": "{{Secret}}" } } }""");
        var orchestrator = await StartAsync(OrchestratorServer.Map, $$"""
            { "Orchestrator": { "Tenants": [
              { "Id": 1, "Key": "{{Tenant}}", "Name": "Default", "Roles": [ "Administrator", "Insights Viewer", "Insights Designer" ], "Users": [
                { "Key": "{{Ada}}", "UserName": "ada", "FullName": "Ada", "RolesList": [ "Administrator", "Insights Designer" ] },
                { "Key": "{{Vic}}", "UserName": "vic", "FullName": "Vic", "RolesList": [ "Insights Viewer" ] },
                { "Key": "{{Bob}}", "UserName": "bob", "FullName": "Bob", "RolesList": [ "Insights Viewer" ] },
                { "Key": "{{Guid.NewGuid()}}", "UserName": "robot", "Type": "Robot", "RolesList": [ "Administrator" ] },
                { "Key": "{{Guid.NewGuid()}}", "UserName": "sales", "Type": "DirectoryGroup", "RolesList": [ "Insights Viewer" ] } ] },
              { "Id": 2, "Key": "{{Guid.NewGuid()}}", "Name": "Other", "Roles": [ "Insights Viewer" ], "Users": [
                { "Key": "{{Guid.NewGuid()}}", "UserName": "eve", "RolesList": [ "Insights Viewer" ] } ] } ] } }
            """);
        // Middleware order matters: exceptions are caught around everything, and authentication
        // runs before authorization and the controllers.
        var permission = await StartAsync(app =>
        {
            app.UseExceptionMiddleware();
            app.UseAuthentication();
            app.UseAuthorization();
            app.MapControllers();
        }, "{}", services =>
        {
            // AddApplicationPart makes the controllers in RoleController's assembly discoverable
            // by this test host.
            services.AddControllers().AddApplicationPart(typeof(RoleController).Assembly).AddNewtonsoftJson();
            services.AddSingleton<ITelemetryClient>(new RecordingTelemetry());
            services.AddSingleton<IHttpsLookerClient>(new RecordingLooker());
            services.AddScoped<IDirectoryUserHelper, NoDirectory>();
            // The name is drawn once, outside the lambda, so every scope of this app shares one
            // in-memory store.
            var database = Guid.NewGuid().ToString();
            services.AddDbContext<PermissionsDbContext>(o => o.UseInMemoryDatabase(database));
            // The "CIS" bearer scheme trusts tokens from the identity app; metadata over plain
            // http is allowed and the audience is not checked.
            services.AddAuthentication().AddJwtBearer("CIS", o =>
            {
                o.Authority = identity.Urls.First();
                o.RequireHttpsMetadata = false;
                o.TokenValidationParameters.ValidateAudience = false;
            });
        });

        _context = new MigrateUsersContext
        {
            IdentityServerUrl = identity.Urls.First(), S2SClientId = ClientId, S2SClientSecret = Secret,
            OrchUrl = orchestrator.Urls.First(), InsightsUrl = permission.Urls.First() + "/",
        };
        // The child process reads these settings, found through INSIGHTS_APPSETTINGS, so they must
        // point at the same servers as _context.
        await File.WriteAllTextAsync(_settingsFile, $$"""
            { "Cis": { "url": "{{_context.IdentityServerUrl}}", "S2S": { "clientId": "{{ClientId}}", "clientSecret": "{{Secret}}" } },
              "CloudPlatform": { "base_url": "{{_context.OrchUrl}}" }, "Provisioning": { "url": "{{_context.InsightsUrl}}Provisioning" } }
            """);
        // The set-up that installing Insights did: the S2S client, and the tenant's roles (as provisioning makes them).
        await new IdentityService(new IdentityConfigModel { IdentityUrl = _context.IdentityServerUrl, IdentityInstallationToken = Token, S2SClientId = ClientId, S2SClientSecret = Secret })
            .RegisterS2SClientAsync();
        using (var scope = permission.Services.CreateScope())
        {
            // RoleController is called directly on a scoped DbContext, bypassing HTTP and
            // authentication, and both ids passed are Tenant.
            var roles = new RoleController(scope.ServiceProvider.GetRequiredService<PermissionsDbContext>(), new RecordingTelemetry());
            foreach (var name in new[] { "Viewer", "Designer" })
            {
                await roles.CreateRole(Tenant, Tenant, new CreateRoleDto { Name = name, Actions = new() { "insights:dashboard:view" }, Resource = $"insights/{Tenant}/{Tenant}/*" });
            }
        }
        var permissionClient = ClientHelper.GetPermissionClient(_context);
        // Going through the permission client exercises the S2S login; Bob gets the Viewer role,
        // so he already exists and must not be migrated again.
        var viewer = (await permissionClient.GetRolesAsync(Tenant, Tenant)).First(r => r.Name == "Viewer");
        await permissionClient.BulkCreateUsersAsync(Tenant, Tenant, new[] { new global::Permission.UserDto { Id = Bob, Name = "Bob", Roles = new() { viewer } } });
    }

    public async Task DisposeAsync()
    {
        File.Delete(_settingsFile);
        foreach (var app in _apps)
        {
            await app.DisposeAsync();
        }
    }

    [Fact]
    public async Task Users_with_Insights_roles_who_are_not_in_the_permission_service_are_migrated_with_their_roles()
    {
        var migrator = new UserMigrator(
            GetUserClientForTenant: tenantId => ClientHelper.GetUserClientForTenant(_context, tenantId),
            GetRolesClientForTenant: tenantId => ClientHelper.GetRolesClientForTenant(_context, tenantId),
            tenantsClient: ClientHelper.GetTenantsClient(_context),
            permissionsClient: ClientHelper.GetPermissionClient(_context),
            logger: new CommandLineLogger(false, "InsightsUserMigrationTests"));

        var candidates = await migrator.FindUsersToMigrate();
        // One tenant only, since "Other" has no roles here. Ada's Administrator role is dropped,
        // and Bob, the robot and the group are left out.
        Assert.Equal(new[] { "ada: Designer", "vic: Viewer" }, Assert.Single(candidates).Value.Select(Describe));

        await migrator.MigrateUsers(candidates);
        // Ada and Vic are added beside Bob, who was already there.
        Assert.Equal(new[] { "Ada: Designer", "Bob: Viewer", "Vic: Viewer" }, await PermissionUsersAsync());
    }

    [Fact]
    public async Task Viewers_only_leaves_the_designers_out()
    {
        // "2" is the menu answer that keeps only viewers, as the counts and the result show.
        var (code, output) = await RunToolAsync("2\n", "-i", Token);

        Assert.Equal(0, code);
        Assert.Contains("Found 2 total users to migrate, with 1 designers and 1 viewers.", output);
        Assert.Equal(new[] { "Bob: Viewer", "Vic: Viewer" }, await PermissionUsersAsync());
    }

    [Fact]
    public async Task A_refused_token_with_no_more_input_ends_the_tool()
    {
        var (code, output) = await RunToolAsync("", "-i", "wrong-token");

        // Exit code 2 with the refusal message, and the permission service still holds only Bob.
        Assert.Equal(2, code);
        Assert.Contains("Unable to validate installation access token.", output);
        Assert.Equal(new[] { "Bob: Viewer" }, await PermissionUsersAsync());
    }

    private static string Describe(global::Permission.UserDto user) =>
        $"{user.UserName ?? user.Name}: {string.Join(", ", user.Roles.Select(r => r.Name))}";

    private async Task<string[]> PermissionUsersAsync() =>
        (await ClientHelper.GetPermissionClient(_context).GetUsersAsync(Tenant, Tenant)).Select(Describe).ToArray();

    // Runs the built tool with the given standard input (then closed) and arguments, and the settings file.
    private async Task<(int, string)> RunToolAsync(string input, params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        // The tool is run with "dotnet" on the assembly that holds UserMigrator.
        start.ArgumentList.Add(typeof(UserMigrator).Assembly.Location);
        args.ToList().ForEach(start.ArgumentList.Add);
        start.Environment["INSIGHTS_APPSETTINGS"] = _settingsFile;
        using var process = Process.Start(start);
        using var timeout = new CancellationTokenSource(TimeSpan.FromMinutes(1));
        // After one minute the process is killed, so a tool stuck waiting on input cannot hang the
        // test run.
        using var _ = timeout.Token.Register(() => process.Kill());
        await process.StandardInput.WriteAsync(input);
        // Closing standard input makes the tool see end of input after the scripted answers.
        process.StandardInput.Close();
        // Standard output is read to the end before waiting for exit, so the tool never blocks on
        // a full pipe.
        var output = await process.StandardOutput.ReadToEndAsync();
        await process.WaitForExitAsync();
        return (process.ExitCode, output);
    }

    private async Task<WebApplication> StartAsync(System.Action<WebApplication> map, string settings, System.Action<IServiceCollection> services = null)
    {
        var builder = WebApplication.CreateBuilder();
        // Port 0 lets the OS pick a free port; the actual address is read from Urls after
        // StartAsync.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Logging.ClearProviders();
        builder.Configuration.AddJsonStream(new MemoryStream(Encoding.UTF8.GetBytes(settings)));
        // Service set-up must happen before Build, and the map callback after it.
        services?.Invoke(builder.Services);
        var app = builder.Build();
        map(app);
        await app.StartAsync();
        _apps.Add(app);
        return app;
    }

    private class NoDirectory : IDirectoryUserHelper
    {
        /// <summary>
        /// Hands the user back unchanged, with no directory lookup.
        /// </summary>
        public Task<PermissionService.Model.User> AddDirectoryInfo(PermissionService.Model.User user) => Task.FromResult(user);
    }
}
