/*
 * Runs the identity setup task and IdentityService against an IdentityClientsApi app on a free
 * loopback port, whose installation token is fixed in InitializeAsync. Config builds the setup
 * model aimed at that app, taking the token and S2S client name as parameters, and xUnit gives
 * each test its own app. The tests check that a repeated run replaces the S2S client, that the
 * login redirect keeps the base path, and that a wrong token ends in UnauthorizedAccessException.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using StandIns;
using UiPath.Insights.Setup.Actions.Tasks.Deferred;
using UiPath.Insights.Setup.Domain.Model.Identity;
using UiPath.Insights.Setup.ServiceAccess;
using UiPath.Insights.Setup.ServiceAccess.Service;
using Xunit;

namespace Insights.Tests.IdentityClientConfiguration
{
    public class ConfigureIdentityTaskTests : IAsyncLifetime
    {
        private WebApplication _identity;

        public async Task InitializeAsync()
        {
            var builder = WebApplication.CreateBuilder();
            builder.Configuration["Identity:InstallationToken"] = "token";
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            _identity = builder.Build();
            IdentityClientsApi.Map(_identity);
            await _identity.StartAsync();
        }

        public async Task DisposeAsync() => await _identity.DisposeAsync();

        private IdentityConfigModel Config(string token, string s2sClientName) => new()
        {
            IdentityUrl = _identity.Urls.First(),
            InsightsBaseUrl = "http://localhost:5000",
            IdentityInstallationToken = token,
            OpenIdClientName = "Insights",
            OpenIdClientId = "insights",
            S2SClientName = s2sClientName,
            S2SClientId = "insights-s2s",
            S2SClientSecret = "secret",
        };

        [Fact]
        public async Task FirstRunRegistersResourceAndClients_SecondRunReplacesClients()
        {
            var task = new ConfigureIdentityTask();
            // Both runs return 0; the second changes only the S2S client name.
            Assert.Equal(0, await task.RunAsync(Config("token", "Insights S2S")));
            Assert.Equal(0, await task.RunAsync(Config("token", "Insights S2S renamed")));

            // This service is used only to read clients back, so its S2S name is left null.
            var identity = new IdentityService(Config("token", null));
            Assert.Equal("Insights", (await identity.GetClientAsync("insights")).ClientName);
            Assert.Equal("Insights S2S renamed", (await identity.GetClientAsync("insights-s2s")).ClientName);
            // The API resource is read with the installation token as authenticator.
            var handler = new HttpRequestHandler(baseUrl: _identity.Urls.First()).AddAuthenticator("token");
            Assert.NotNull(await new ApiResourceService(handler).GetApiResourceByNameAsync("Insights"));
        }

        [Fact]
        public async Task LoginRedirectKeepsThePathOfTheInsightsAddress()
        {
            var config = Config("token", "Insights S2S");
            // A base address with the path /portal/ and a trailing slash should give the redirect
            // path /portal/insights/loginsuccess, with no doubled slash.
            config.InsightsBaseUrl = "http://localhost:5000/portal/";
            await new IdentityService(config).RegisterOpenIdClientAsync();

            // The client record is read raw, with the installation token as bearer.
            var http = new HttpClient { DefaultRequestHeaders = { Authorization = new("Bearer", "token") } };
            Assert.Contains("\"http://localhost:5000/portal/insights/loginsuccess\"", await http.GetStringAsync(_identity.Urls.First() + "/api/Client/insights"));
        }

        [Fact]
        public async Task RefusedTokenEndsInUnauthorizedAccess() =>
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => new ConfigureIdentityTask().RunAsync(Config("wrong", "Insights S2S")));
    }
}
