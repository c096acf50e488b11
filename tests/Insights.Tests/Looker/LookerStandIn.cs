/*
 * Gives the Looker tests a running server and client factories. xUnit calls InitializeAsync before
 * the first test of the class and DisposeAsync after the last. Settings stays null until
 * InitializeAsync has finished, so LookerClient and PortalClient work only after it.
 */
using Xunit;
using InsightsPortal;
using InsightsProvisioning.Common;
using LookerCommon;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Util.Telemetry;

namespace Insights.Tests.Looker;

/// <summary>The Looker stand-in on a free loopback port, and the portal's Looker settings pointing at it.</summary>
public sealed class LookerStandIn : IAsyncLifetime
{
    public WebApplication App { get; private set; }
    public IConfiguration Settings { get; private set; }
    public ITelemetryClient Telemetry { get; } =
        new AppInsightsTelemetryClient(new TelemetryClient(new TelemetryConfiguration()), NullLogger<ITelemetryClient>.Instance);

    public async Task InitializeAsync()
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "StandIns.appsettings.json"));
        // Port 0 lets the operating system choose a free port. The bound address is read back from
        // IServerAddressesFeature after StartAsync, which is why Settings is built only after the
        // start.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        App = builder.Build();
        // Routes are mapped before StartAsync so the server answers from its first request.
        StandIns.LookerServer.Map(App);
        await App.StartAsync();

        // The server's own credentials are copied under the key names the portal client reads, so
        // the client logs in with exactly what the server expects.
        var standIn = App.Configuration.GetSection("Looker");
        Settings = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["Looker:base_url"] = App.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First(),
            ["Looker:client_id"] = standIn["ClientId"],
            ["Looker:client_secret"] = standIn["ClientSecret"],
            ["Looker:admin_email"] = standIn["AdminEmail"],
            ["Looker:admin_password"] = standIn["AdminPassword"],
        }).Build();
    }

    /// <summary>
    /// Each call makes a new HttpClient; a caller's handler, such as the tests' recorder, replaces
    /// the default HttpClientHandler.
    /// </summary>
    public HttpsLookerClient LookerClient(HttpMessageHandler handler = null) =>
        new(new HttpClient(handler ?? new HttpClientHandler()), Settings, new TransientErrorPolicy(Telemetry), Telemetry);

    /// <summary>
    /// Each PortalClient wraps a new default LookerClient and shares the fixture's telemetry.
    /// </summary>
    public PortalLookerClient PortalClient() => new(Telemetry, LookerClient());

    public async Task DisposeAsync() => await App.DisposeAsync();
}
