/*
 * StartAsync starts two helper apps on test servers, identity Directory and licensing, and then
 * the service itself. The service's HTTP clients are wired to those apps' in-memory handlers.
 * Every app is kept in _apps and disposed with the host. Tests reach the service through SendAsync
 * and ReadAsync, run jobs through RunJobAsync, and read or change the database through WithDb,
 * which opens a fresh DI scope each time. Organization, Tenant, the three user ids and Scope are
 * static, so every host in a test run shares them.
 */
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Encodings.Web;
using Common.Telemetry;
using LookerCommon;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.Extensibility.Implementation;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using PermissionService;
using PermissionService.AuthZ;
using PermissionService.Controllers;
using PermissionService.Directory;
using PermissionService.Exceptions;
using PermissionService.Licensing;
using PermissionService.Model;
using StandIns;
using UiPath.IdentityServer.Client;
using Util.Telemetry;

namespace Insights.Tests.Permission;

// The permission service joined as the portal's Startup joins it (controllers, policy and checkers, exception
// middleware, in-memory database, identity Directory) on a test server. A request authenticates as the user
// named in "Authorization: Bearer <id>".
sealed class PermissionHost : IAsyncDisposable
{
    public static readonly Guid Organization = Guid.NewGuid(), Tenant = Guid.NewGuid();
    public static readonly Guid Ada = Guid.NewGuid(), Bob = Guid.NewGuid(), Cy = Guid.NewGuid();
    /// <summary>
    /// Scope is the full resource prefix of the one tenant, which role patterns and checks are
    /// matched against.
    /// </summary>
    public static readonly string Scope = $"insights/{Organization}/{Tenant}";

    public readonly RecordingTelemetry Telemetry = new();
    public readonly RecordingLooker Looker = new();
    private readonly List<WebApplication> _apps = new();
    private HttpClient _client;
    private IServiceProvider _services;

    public static async Task<PermissionHost> StartAsync(bool useLicenseServer = false)
    {
        var host = new PermissionHost();
        // Only Ada has an entry in the identity Directory, with the organization id; Bob and Cy
        // have none.
        var identity = await host.StandInAsync(IdentityDirectoryApi.Map, new()
        {
            ["Identity:Users:0:Id"] = Ada.ToString(), ["Identity:Users:0:OrganizationId"] = Organization.ToString(),
            ["Identity:Users:0:DisplayName"] = "Ada Admin", ["Identity:Users:0:Email"] = "ada@insights.local",
        });
        var licensing = await host.StandInAsync(LicensingServer.Map, new());

        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseTestServer();
        builder.Logging.ClearProviders();
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string>
        {
            ["FeatureFlags:useLicenseServer"] = useLicenseServer.ToString(),
        });
        var services = builder.Services;
        // Controllers come from the service's assembly, and the string enum converter writes
        // Access as names, which the tests' Newtonsoft deserialization reads back.
        services.AddMvc().AddApplicationPart(typeof(RoleController).Assembly).AddControllersAsServices()
            .AddNewtonsoftJson(o => o.SerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter()));
        // One RecordingTelemetry serves both telemetry interfaces, so metrics from either land in
        // the same list.
        services.AddSingleton<ITelemetryClient>(host.Telemetry);
        services.AddSingleton<IInsightsTelemetryClient>(host.Telemetry);
        services.AddSingleton<IHttpsLookerClient>(host.Looker);
        services.AddHttpContextAccessor();
        // Both the Bearer and CIS schemes use TestAuth, so a route requiring either accepts the
        // test header.
        services.AddAuthentication("Bearer")
            .AddScheme<AuthenticationSchemeOptions, TestAuth>("Bearer", null)
            .AddScheme<AuthenticationSchemeOptions, TestAuth>("CIS", null);
        // The policy name that PolicyAuthorizeAttribute uses gets the insights requirement, so
        // attribute-protected routes go through PolicyAuthorizationHandler.
        services.AddAuthorization(o => o.AddPolicy(PolicyAuthorizeAttribute.DefaultPolicyName,
            new AuthorizationPolicyBuilder().AddRequirements(new PolicyResourceRequirement("insights")).Build()));
        // Two IPermissionChecker registrations: anything resolving the enumerable gets both
        // checkers, in this order.
        services.AddScoped<IPermissionChecker, PermissionChecker>();
        services.AddScoped<IPermissionChecker, LicenseChecker>();
        services.AddScoped<IAuthorizationHandler, PolicyAuthorizationHandler>();
        // A random database name per host keeps hosts' data apart even though they share the
        // static ids.
        var database = Guid.NewGuid().ToString();
        services.AddDbContext<PermissionsDbContext>(o => o.UseInMemoryDatabase(database));
        // With SizeLimit set, each cache entry must declare a size; entries made with the
        // registered options count 1 each and expire after five minutes.
        services.AddSingleton<IMemoryCache>(new MemoryCache(new MemoryCacheOptions { SizeLimit = 100 }));
        services.AddSingleton(new MemoryCacheEntryOptions().SetSize(1).SetAbsoluteExpiration(TimeSpan.FromMinutes(5)));
        services.AddScoped<IDirectoryUserHelper, DirectoryUserHelper>();
        // IdentityServerApi sends through the identity app's in-memory client, and BaseUri copies
        // that client's base address.
        services.AddSingleton<IIdentityServerApi>(new IdentityServerApi(identity.GetTestClient(), false) { BaseUri = identity.GetTestClient().BaseAddress });
        // The named licensing client sends through the licensing test server's handler instead of
        // the network.
        services.AddHttpClient(PermissionService.Constants.LICENSING_CLIENT_NAME).ConfigurePrimaryHttpMessageHandler(() => licensing.GetTestServer().CreateHandler());
        // The factory builds its clients from the named licensing client, aimed at the licensing
        // app's address with the trailing slash removed.
        services.AddSingleton<ILicenseClientFactory>(p => new LicenseClientFactory(p.GetRequiredService<IHttpClientFactory>(),
            licensing.GetTestClient().BaseAddress.ToString().TrimEnd('/'), "", "", host.Telemetry));

        var app = builder.Build();
        // The exception middleware is added first, so it sits outside authentication,
        // authorization and the controllers and sees what they throw.
        app.UseExceptionMiddleware();
        app.UseAuthentication();
        app.UseAuthorization();
        app.MapControllers();
        await app.StartAsync();
        // The service app is added after the two helper apps, so DisposeAsync disposes it last.
        host._apps.Add(app);
        host._client = app.GetTestClient();
        host._services = app.Services;
        return host;
    }

    /// <summary>
    /// Builds a bare app on a test server with the given settings, lets map add its routes, starts
    /// it and records it for disposal.
    /// </summary>
    private async Task<WebApplication> StandInAsync(System.Action<WebApplication> map, Dictionary<string, string> settings)
    {
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseTestServer();
        builder.Logging.ClearProviders();
        builder.Configuration.AddInMemoryCollection(settings);
        var app = builder.Build();
        map(app);
        await app.StartAsync();
        _apps.Add(app);
        return app;
    }

    /// <summary>Sends a request of the tenant; as = the signed-in user (a service when null).</summary>
    public async Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, object body = null, Guid? user = null)
    {
        // Every request carries the fixed organization and tenant headers, so all calls act in the
        // one tenant.
        var request = new HttpRequestMessage(method, path);
        request.Headers.Add("X-UiPath-Internal-AccountId", Organization.ToString());
        request.Headers.Add("X-UiPath-Internal-TenantId", Tenant.ToString());
        // TestAuth takes the last space-separated word of this header as the user id; when no user
        // is given, that id is the literal "service".
        request.Headers.Add("Authorization", $"Bearer {user?.ToString() ?? "service"}");
        if (body != null)
        {
            // Only a non-null body is serialized; JsonContent uses the web serializer defaults.
            request.Content = JsonContent.Create(body);
        }
        return await _client.SendAsync(request);
    }

    public async Task<T> ReadAsync<T>(HttpMethod method, string path, object body = null, Guid? user = null)
    {
        var response = await SendAsync(method, path, body, user);
        // ReadAsync throws on any non-success status, so tests that expect an error status call
        // SendAsync instead.
        response.EnsureSuccessStatusCode();
        return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
    }

    /// <summary>Runs a job as Quartz's scoped job factory runs it.</summary>
    public async Task RunJobAsync<T>() where T : Quartz.IJob
    {
        // A new scope per run gives the job its own scoped services, such as its own DbContext;
        // Execute is passed null for the job context.
        using var scope = _services.CreateScope();
        await ActivatorUtilities.CreateInstance<T>(scope.ServiceProvider).Execute(null);
    }

    public T WithDb<T>(Func<PermissionsDbContext, T> read)
    {
        // The context is disposed with the scope when the callback returns, so read must finish
        // its work, including any SaveChanges, inside the callback.
        using var scope = _services.CreateScope();
        return read(scope.ServiceProvider.GetRequiredService<PermissionsDbContext>());
    }

    public async ValueTask DisposeAsync()
    {
        foreach (var app in _apps)
        {
            await app.DisposeAsync();
        }
    }
}

/// <summary>
/// Every request authenticates successfully. The header's user id is stored in
/// HttpContext.Items["UserId"], where the policy handler reads it, and also becomes the "sub"
/// claim.
/// </summary>
class TestAuth(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder)
    : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        // A missing header yields an empty string here, so the user id becomes empty instead of
        // authentication failing.
        var user = Request.Headers.Authorization.ToString().Split(' ').Last();
        Context.Items["UserId"] = user;
        var identity = new ClaimsIdentity(new[] { new Claim("sub", user) }, Scheme.Name);
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), Scheme.Name)));
    }
}

/// <summary>
/// Keeps metrics in arrival order, taking a lock around each add; the overload with properties
/// drops them, and StartOperation throws.
/// </summary>
class RecordingTelemetry : ITelemetryClient
{
    public readonly List<(string Name, double Value)> Metrics = new();
    public void TrackException(Exception exception) { }
    public void TrackTrace(string message, SeverityLevel level = SeverityLevel.Information) { }
    public void TrackMetric(string name, double value) { lock (Metrics) Metrics.Add((name, value)); }
    public void TrackMetric(string name, double value, Dictionary<string, string> props) => TrackMetric(name, value);
    public IOperationHolder<T> StartOperation<T>(string operationName, string operationType = TelemetryConstants.DefaultOperationType)
        where T : OperationTelemetry, new() => throw new NotSupportedException();
}

// Keeps the Looker calls that enable or disable a user; OnUpdate runs inside each call.
class RecordingLooker : IHttpsLookerClient
{
    /// <summary>
    /// Each update is appended under the lock, and OnUpdate runs after the lock is released, so a
    /// callback can read Updates, as JobTests does.
    /// </summary>
    public readonly List<(string User, string Tenant, bool Disabled)> Updates = new();
    public System.Action OnUpdate = () => { };

    /// <summary>
    /// Throws, so any call from the service code to this method fails the test.
    /// </summary>
    public Task<HttpResponseMessage> GetResponseAsync(string endpoint, HttpMethod method, object payload = null, string accessToken = null, CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    public Task UpdateLookerUserDisabledAsync(string userId, string tenantId, bool isDisabled)
    {
        lock (Updates) Updates.Add((userId, tenantId, isDisabled));
        OnUpdate();
        return Task.CompletedTask;
    }
}
