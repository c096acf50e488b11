using System.Net.Http.Headers;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using StandIns;

namespace Insights.Tests.Portal;

/// <summary>
/// The portal's own Program and Startup in a test host (Development settings, on premises, unless the environment or the
/// settings say otherwise) with the identity, Looker and Orchestrator stand-ins on free loopback ports and the licence
/// server off. Its tenant is new (the in-memory permission data lives as long as the process); the Orchestrator knows
/// it, with the language "ja".
/// </summary>
sealed class PortalHost : IAsyncDisposable
{
    /// <summary>
    /// Fixed ids that tests use as the organization and as the admin and viewer users; only Tenant
    /// is new for each host.
    /// </summary>
    public static readonly Guid Organization = Guid.Parse("5f2b6c1e-8d4a-4b7e-9c3f-1a2d3e4f5a61");
    public static readonly Guid Admin = Guid.Parse("5f1c2a64-8a0e-4b8e-9a57-3c1d2b7e9a01");
    public static readonly Guid Viewer = Guid.Parse("7d2e4b19-3c6f-4a0d-8e25-9b1f6c3a7e02");

    public readonly Guid Tenant = Guid.NewGuid();
    private readonly List<IAsyncDisposable> _apps = new();
    private string _looker;
    public string Identity { get; private set; }
    public string Orchestrator { get; private set; }
    public WebApplicationFactory<InsightsPortal.Program> Portal { get; private set; }

    public static async Task<PortalHost> StartAsync(Dictionary<string, string> settings = null, string environment = "Development", Action<IServiceCollection> services = null)
    {
        var host = new PortalHost();
        await host.StartStandInsAsync();
        host.StartPortal(settings, environment, services);
        return host;
    }

    public async Task StartStandInsAsync()
    {
        // The extra Orchestrator tenant entry uses index 2 and is added after the JSON file, so
        // for the same keys it wins. Its key is this host's Tenant, its name "NewTenant" and its
        // default language "ja", which the cloud and language tests rely on.
        Identity = await StandInAsync(IdentityServer.Map);
        Orchestrator = await StandInAsync(OrchestratorServer.Map, new()
        {
            ["Orchestrator:Tenants:2:Id"] = "3", ["Orchestrator:Tenants:2:Key"] = Tenant.ToString(), ["Orchestrator:Tenants:2:Name"] = "NewTenant",
            ["Orchestrator:Tenants:2:Settings:Abp.Localization.DefaultLanguageName"] = "ja",
        });
        _looker = await StandInAsync(LookerServer.Map);
    }

    public void StartPortal(Dictionary<string, string> settings = null, string environment = "Development", Action<IServiceCollection> services = null)
    {
        var all = new Dictionary<string, string>
        {
            ["Cis:url"] = Identity, ["Looker:base_url"] = _looker, ["Looker:embed_url"] = _looker, ["CloudPlatform:base_url"] = Orchestrator,
            ["FeatureFlags:useLicenseServer"] = "false", ["RequestHeaders:tenantId"] = Tenant.ToString(),
        };
        foreach (var (key, value) in settings ?? new())
        {
            all[key] = value;
        }
        // The factory starts the portal lazily, on the first CreateClient or Services access, so
        // services and settings can still take effect after this call returns.
        Portal = new WebApplicationFactory<InsightsPortal.Program>().WithWebHostBuilder(b => b
            .UseEnvironment(environment)
            .ConfigureLogging(l => l.ClearProviders())
            .ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(all))
            .ConfigureTestServices(services ?? (_ => { })));
        _apps.Add(Portal);
    }

    public async Task<string> StandInAsync(Action<WebApplication> map, Dictionary<string, string> settings = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "StandIns.appsettings.json"));
        builder.Configuration.AddInMemoryCollection(settings ?? new());
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        var app = builder.Build();
        map(app);
        await app.StartAsync();
        _apps.Add(app);
        return app.Urls.First();
    }

    /// <summary>A client of the portal (redirects not followed) signed in as the user at the identity stand-in</summary>
    public async Task<HttpClient> ClientAsync(string user = "admin")
    {
        // A password grant for the given user; the access_token from the JSON reply becomes the
        // client's bearer header. AllowAutoRedirect is off so tests can read Location headers from
        // redirects.
        var token = await new HttpClient().PostAsync(Identity + "/connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["username"] = user, ["password"] = "insights", ["scope"] = "Insights",
        }));
        var client = Portal.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)JObject.Parse(await token.Content.ReadAsStringAsync())["access_token"]);
        return client;
    }

    public async ValueTask DisposeAsync()
    {
        foreach (var app in _apps)
        {
            await app.DisposeAsync();
        }
    }
}
