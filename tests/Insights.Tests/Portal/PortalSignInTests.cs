/*
 * Checks that the portal, run from its own Program in a WebApplicationFactory, accepts bearer
 * tokens from the StandIns identity server. The identity server starts on a free loopback port in
 * InitializeAsync before each test and is disposed afterwards. The test points the portal's
 * Cis:url at it. A request without a token must give 401, and a password-grant token must get the
 * feature flags.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace Insights.Tests.Portal;

// The portal's own Program and Startup (Development settings) in a test host, signing in at the identity stand-in.
public class PortalSignInTests : IAsyncLifetime
{
    private WebApplication _identity;

    public async Task InitializeAsync()
    {
        // Unlike PortalHost, no content root is set and logging keeps its providers; the JSON file
        // is still read from the test output folder.
        var builder = WebApplication.CreateBuilder();
        builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "StandIns.appsettings.json"));
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _identity = builder.Build();
        StandIns.IdentityServer.Map(_identity);
        await _identity.StartAsync();
    }

    public async Task DisposeAsync() => await _identity.DisposeAsync();

    [Fact]
    public async Task FeatureFlags_answer_a_user_token_of_the_identity_server_and_refuse_no_token()
    {
        // Only Cis:url is overridden; the environment stays the factory's default, Development, so
        // the other settings come from the portal's own files.
        await using var portal = new WebApplicationFactory<InsightsPortal.Program>()
            .WithWebHostBuilder(b => b.ConfigureAppConfiguration((_, config) =>
                config.AddInMemoryCollection(new Dictionary<string, string> { ["Cis:url"] = _identity.Urls.First() })));
        var client = portal.CreateClient();
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("api/FeatureFlags")).StatusCode);

        var tokenResponse = await new HttpClient().PostAsync(_identity.Urls.First() + "/connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["username"] = "admin", ["password"] = "insights", ["scope"] = "Insights",
        }));
        var token = JsonDocument.Parse(await tokenResponse.Content.ReadAsStringAsync()).RootElement.GetProperty("access_token").GetString();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

        var response = await client.GetAsync("api/FeatureFlags");
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // The licence-server flag isn't overridden in this test, so the "true" string comes from
        // the portal's own configuration.
        Assert.Contains("\"useLicenseServer\":\"true\"", await response.Content.ReadAsStringAsync());
    }
}
