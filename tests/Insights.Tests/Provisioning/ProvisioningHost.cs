/*
 * Runs the provisioning service under WebApplicationFactory for xUnit, with one extra loopback
 * app, _outside, that serves every outside service it calls. InitializeAsync must finish first,
 * because ConfigureWebHost reads _outside's URL when the factory builds the service on its first
 * CreateClient. Two Orchestrator tenants are registered, one with Insights enabled and one with it
 * disabled. Api carries a client-credentials token. SeedAsync, FindAsync and WaitForRunAsync work
 * on TenantInstanceContext, each in its own DI scope, and TelemetrySink collects what the service
 * sends to Application Insights.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Http;
using InsightsProvisioning.Models;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using StandIns;
using Xunit;

namespace Insights.Tests.Provisioning
{
    /// <summary>
    /// The provisioning service in a test host, reaching the identity, Orchestrator, OMS, Data Factory and Snowflake
    /// stand-ins on a free port; there the portal's permission API answers that a tenant has no users yet.
    /// </summary>
    public class ProvisioningHost : WebApplicationFactory<InsightsProvisioning.Program>, IAsyncLifetime
    {
        /// <summary>
        /// Static, so every test in the process sees the same two tenant keys; the Orchestrator
        /// settings below mark one as enabled and the other as disabled.
        /// </summary>
        public static readonly Guid EnabledTenant = Guid.NewGuid();
        public static readonly Guid DisabledTenant = Guid.NewGuid();
        private WebApplication _outside;

        public HttpClient Api { get; private set; }

        /// <summary>What the service sends to Application Insights</summary>
        public TelemetrySink Telemetry { get; } = new();

        public async Task InitializeAsync()
        {
            // Configures the identity server to accept the provisioning client id and secret,
            // registers the two Orchestrator tenants, and sets the Snowflake database and schema
            // values for the Snowflake server.
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Configuration.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Identity:Clients:3343d3b8-34d1-49a4-9bec-3cfe398483ab"] = "insights-s2s-secret",
                ["Orchestrator:Tenants:0:Id"] = "1",
                ["Orchestrator:Tenants:0:Key"] = EnabledTenant.ToString(),
                ["Orchestrator:Tenants:0:Features:Insights.Enabled"] = "True",
                ["Orchestrator:Tenants:1:Id"] = "2",
                ["Orchestrator:Tenants:1:Key"] = DisabledTenant.ToString(),
                ["Orchestrator:Tenants:1:Features:Insights.Enabled"] = "False",
                ["Snowflake:Users:provisioning"] = "provisioning",
                ["Snowflake:Database"] = "INSIGHTS",
                ["Snowflake:Schema"] = "PUBLIC",
                ["Snowflake:ProvisioningSchema"] = "DBO",
                ["Snowflake:SchemaFile"] = "Snowflake/Schema.sql",
            });
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            _outside = builder.Build();
            IdentityServer.Map(_outside);
            OrchestratorServer.Map(_outside);
            OmsServer.Map(_outside);
            DataFactoryServer.Map(_outside);
            SnowflakeServer.Map(_outside);
            // The permission API is stubbed for any organization and tenant with an empty array,
            // so every tenant appears to have no users.
            _outside.MapGet("/api/User/{organizationId}/{tenantId}", () => Results.Ok(Array.Empty<object>()));
            await _outside.StartAsync();

            // Gets a client-credentials token from _outside; CreateClient, called after _outside
            // has started, builds the service with the URLs set in ConfigureWebHost.
            var token = await new HttpClient().PostAsync(_outside.Urls.First() + "/connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "client_credentials", ["client_id"] = "3343d3b8-34d1-49a4-9bec-3cfe398483ab", ["client_secret"] = "insights-s2s-secret", ["scope"] = "Insights",
            }));
            Api = CreateClient();
            Api.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (await token.Content.ReadFromJsonAsync<Dictionary<string, object>>())["access_token"].ToString());
        }

        /// <summary>
        /// Points every outside URL at the single _outside app, turns background jobs off and adds
        /// the settings after the service's own. The Snowflake user carries _outside's port and the
        /// http scheme after the user name.
        /// </summary>
        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            var outside = _outside.Urls.First();
            var settings = new Dictionary<string, string>
            {
                ["BackgroundJobs:enabled"] = "false",
                ["ApplicationInsights:ConnectionString"] = "InstrumentationKey=00000000-0000-0000-0000-000000000001",
                ["Cis:url"] = outside,
                ["Oms:url"] = outside,
                ["CloudPlatform:base_url"] = outside,
                ["Permission:url"] = outside,
                ["DataFactory:url"] = outside,
                ["DataFactory:tokenUrl"] = outside + "/connect/token",
                ["Snowflake:user"] = $"provisioning;port={new Uri(outside).Port};scheme=http",
            };
            builder.ConfigureAppConfiguration(configuration => configuration.AddInMemoryCollection(settings));
            // The channel is a singleton, so everything the service sends lands in Telemetry.Sent.
            builder.ConfigureTestServices(services => services.AddSingleton<ITelemetryChannel>(Telemetry));
        }

        public T Get<T>() => Services.GetRequiredService<T>();

        /// <summary>
        /// Uses a new scope and context per call, so the seeded rows are saved before it returns.
        /// </summary>
        public async Task SeedAsync(params TenantInstance[] instances)
        {
            using var scope = Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<TenantInstanceContext>();
            context.AddRange(instances);
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// SingleAsync throws unless exactly one instance has the tenant id; AsNoTracking reads the
        /// row without tracking it in the context.
        /// </summary>
        public async Task<TenantInstance> FindAsync(Guid tenantId)
        {
            using var scope = Services.CreateScope();
            return await scope.ServiceProvider.GetRequiredService<TenantInstanceContext>().TenantInstances.AsNoTracking().SingleAsync(t => t.TenantId == tenantId);
        }

        /// <summary>The instance once the worker has finished with it</summary>
        public async Task<TenantInstance> WaitForRunAsync(Guid tenantId)
        {
            // Polls up to 300 times at 100 ms, about 30 seconds, and returns the first read whose
            // State is neither PENDING nor RUNNING; otherwise it throws TimeoutException.
            for (var i = 0; i < 300; i++)
            {
                var instance = await FindAsync(tenantId);
                if (instance.State != ProvisioningStatus.PENDING && instance.State != ProvisioningStatus.RUNNING)
                {
                    return instance;
                }
                await Task.Delay(100);
            }
            throw new TimeoutException($"Provisioning of {tenantId} did not end");
        }

        /// <summary>
        /// Implemented explicitly because the factory's own DisposeAsync returns ValueTask while
        /// IAsyncLifetime needs Task. The service is disposed before the outside app it calls.
        /// </summary>
        async Task IAsyncLifetime.DisposeAsync()
        {
            await base.DisposeAsync();
            await _outside.DisposeAsync();
        }
    }

    /// <summary>
    /// Keeps each sent item in a thread-safe queue for tests to inspect; Flush and Dispose do
    /// nothing.
    /// </summary>
    public class TelemetrySink : ITelemetryChannel
    {
        public System.Collections.Concurrent.ConcurrentQueue<ITelemetry> Sent { get; } = new();
        public bool? DeveloperMode { get; set; }
        public string EndpointAddress { get; set; }
        public void Send(ITelemetry item) => Sent.Enqueue(item);
        public void Flush() { }
        public void Dispose() { }
    }
}
