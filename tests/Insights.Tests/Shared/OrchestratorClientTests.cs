/*
 * Tests OrchestratorClient against FakeHandler, which stands in for the HTTP client factory and
 * records every request. Each test sets the handler's Answer and then calls the client. Checks
 * cover the OData URL used to look up a tenant, the Windows-to-IANA time zone conversion with its
 * caching and tenant header, and the null result on a server error.
 */
using System.Net;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging.Abstractions;
using OrchestratorCommon.Orchestrator;
using OrchestratorCommon.Orchestrator.Factory;
using Util.Telemetry;
using Xunit;

namespace Insights.Tests.Shared;

// Answers every request with Answer and keeps the requests it saw.
class FakeHandler : HttpMessageHandler, IHttpClientFactory
{
    /// <summary>
    /// Kept in the order they were sent, so Requests[0] is the first call.
    /// </summary>
    public readonly List<HttpRequestMessage> Requests = new();
    /// <summary>
    /// Must be set before the client sends anything; it maps each request to a status and a body.
    /// </summary>
    public Func<HttpRequestMessage, (HttpStatusCode, string)> Answer;

    /// <summary>
    /// disposeHandler is false, so disposing any client this returns leaves the shared handler and
    /// its recorded Requests intact.
    /// </summary>
    public HttpClient CreateClient(string name) => new(this, false);

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        Requests.Add(request);
        var (status, body) = Answer(request);
        return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body) });
    }
}

public class OrchestratorClientTests
{
    private const string Url = "http://orchestrator.test";
    private static readonly Guid TenantKey = Guid.Parse("7a1c9e2b-4d6f-4e8a-b1c3-5d7e9f0a2b43");
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh handler and, below, an
    /// empty MemoryCache.
    /// </summary>
    private readonly FakeHandler _orchestrator = new();
    private readonly OrchestratorClient _client;

    public OrchestratorClientTests()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["CloudPlatform:base_url"] = Url }).Build();
        var telemetry = new AppInsightsTelemetryClient(new TelemetryClient(new TelemetryConfiguration()), NullLogger<ITelemetryClient>.Instance);
        // The handler is passed as the client factory, so every request the client makes ends up
        // in _orchestrator.
        _client = new OrchestratorClient(new OrchClientFactory(_orchestrator, configuration, telemetry), new MemoryCache(new MemoryCacheOptions()), telemetry, configuration);
    }

    [Fact]
    public async Task TenantIsLookedUpByItsKey()
    {
        // Answers Id 7 only when the query contains TenantKey; any other key gets an empty value
        // list.
        _orchestrator.Answer = r => (HttpStatusCode.OK, r.RequestUri.Query.Contains(TenantKey.ToString()) ? "{\"value\":[{\"Id\":7}]}" : "{\"value\":[]}");

        Assert.Equal(7, await _client.GetOrchTenantIdAsync(Url, TenantKey));
        // An empty value list comes back as -1, not as an exception.
        Assert.Equal(-1, await _client.GetOrchTenantIdAsync(Url, Guid.NewGuid()));
        // The query is unescaped before comparing, so the OData filter can be written in readable
        // form.
        Assert.Equal($"/odata/Tenants?$filter=Key eq '{TenantKey}'&$select=Id", Uri.UnescapeDataString(_orchestrator.Requests[0].RequestUri.PathAndQuery));
    }

    [Fact]
    public async Task TimezoneIsTheTenantsWindowsZoneAsIanaAndIsCached()
    {
        _orchestrator.Answer = _ => (HttpStatusCode.OK, "{\"value\":\"W. Europe Standard Time\"}");

        // The Windows zone "W. Europe Standard Time" is returned as the IANA "Europe/Berlin".
        Assert.Equal("Europe/Berlin", await _client.GetTimezoneAsync(Url, TenantKey.ToString()));
        Assert.Equal("Europe/Berlin", await _client.GetTimezoneAsync(Url, TenantKey.ToString()));
        // Two calls but one request: the second answer comes from the cache.
        var request = Assert.Single(_orchestrator.Requests);
        Assert.Equal("/odata/Settings('Abp.Timing.TimeZone')", request.RequestUri.AbsolutePath);
        // The tenant key travels in the tenant global id header, not in the URL.
        Assert.Equal(TenantKey.ToString(), Assert.Single(request.Headers.GetValues("X-UIPATH-TenantGlobalId")));
    }

    [Fact]
    public async Task TimezoneIsNullWhenTheOrchestratorFails()
    {
        // A 500 with an empty body must give null, not an exception.
        _orchestrator.Answer = _ => (HttpStatusCode.InternalServerError, "");

        Assert.Null(await _client.GetTimezoneAsync(Url, TenantKey.ToString()));
    }
}
