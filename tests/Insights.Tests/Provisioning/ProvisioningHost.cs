using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http;
using System.Text;
using InsightsProvisioning.Models;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using StandIns;
using Xunit;

namespace Insights.Tests.Provisioning
{
    /// <summary>
    /// The provisioning service in a test host, reaching the OMS, Data Factory and Snowflake stand-ins on a free port.
    /// Tokens (the S2S ones it takes and the ones its API checks) are signed with a test key, and the portal's
    /// permission API answers that a tenant has no users yet.
    /// </summary>
    public class ProvisioningHost : WebApplicationFactory<InsightsProvisioning.Program>, IAsyncLifetime
    {
        private static readonly SymmetricSecurityKey Key = new(Encoding.UTF8.GetBytes("provisioning-tests-signing-key-0123456789"));
        private WebApplication _outside;

        public HttpClient Api { get; private set; }

        /// <summary>What the service sends to Application Insights</summary>
        public TelemetrySink Telemetry { get; } = new();

        public async Task InitializeAsync()
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Configuration.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Snowflake:Users:provisioning"] = "provisioning",
                ["Snowflake:Database"] = "INSIGHTS",
                ["Snowflake:Schema"] = "PUBLIC",
                ["Snowflake:ProvisioningSchema"] = "DBO",
                ["Snowflake:SchemaFile"] = "Snowflake/Schema.sql",
            });
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            _outside = builder.Build();
            OmsServer.Map(_outside);
            DataFactoryServer.Map(_outside);
            SnowflakeServer.Map(_outside);
            _outside.MapPost("/connect/token", () => Results.Ok(new { access_token = Token(), expires_in = 3600 }));
            _outside.MapGet("/api/User/{organizationId}/{tenantId}", () => Results.Ok(Array.Empty<object>()));
            await _outside.StartAsync();

            Api = CreateClient();
            Api.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token());
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            var outside = _outside.Urls.First();
            var settings = new Dictionary<string, string>
            {
                ["BackgroundJobs:enabled"] = "false",
                ["ApplicationInsights:ConnectionString"] = "InstrumentationKey=00000000-0000-0000-0000-000000000001",
                ["Cis:url"] = outside,
                ["Oms:url"] = outside,
                ["Permission:url"] = outside,
                ["DataFactory:url"] = outside,
                ["DataFactory:tokenUrl"] = outside + "/connect/token",
                ["Snowflake:user"] = $"provisioning;port={new Uri(outside).Port};scheme=http",
            };
            builder.ConfigureAppConfiguration(configuration => configuration.AddInMemoryCollection(settings));
            builder.ConfigureTestServices(services =>
            {
                services.AddSingleton<ITelemetryChannel>(Telemetry);
                services.PostConfigure<JwtBearerOptions>(JwtBearerDefaults.AuthenticationScheme, options =>
                {
                    options.ConfigurationManager = null;
                    options.Configuration = new OpenIdConnectConfiguration();
                    options.TokenValidationParameters = new TokenValidationParameters { IssuerSigningKey = Key, ValidateIssuer = false, ValidateAudience = false };
                });
            });
        }

        private static string Token() => new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Subject = new System.Security.Claims.ClaimsIdentity(new[] { new System.Security.Claims.Claim("client_id", "oms") }),
            Expires = DateTime.UtcNow.AddHours(1),
            SigningCredentials = new SigningCredentials(Key, SecurityAlgorithms.HmacSha256),
        });

        public T Get<T>() => Services.GetRequiredService<T>();

        public async Task SeedAsync(params TenantInstance[] instances)
        {
            using var scope = Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<TenantInstanceContext>();
            context.AddRange(instances);
            await context.SaveChangesAsync();
        }

        public async Task<TenantInstance> FindAsync(Guid tenantId)
        {
            using var scope = Services.CreateScope();
            return await scope.ServiceProvider.GetRequiredService<TenantInstanceContext>().TenantInstances.AsNoTracking().SingleAsync(t => t.TenantId == tenantId);
        }

        /// <summary>The instance once the worker has finished with it</summary>
        public async Task<TenantInstance> WaitForRunAsync(Guid tenantId)
        {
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

        async Task IAsyncLifetime.DisposeAsync()
        {
            await base.DisposeAsync();
            await _outside.DisposeAsync();
        }
    }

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
