/*
 * Exercises HttpsLookerClient and PortalLookerClient against the Looker server that the
 * LookerStandIn fixture runs. xUnit builds that fixture once for the class and hands it to every
 * test. The tests cover login reuse across two clients, a refused login, how Looker refusals map
 * to portal error codes, and turning an embed user's disabled flag on and off. All tests share one
 * running server, so each one makes its own folder, dashboard or random ids instead of relying on
 * an empty server.
 */
using Xunit;
using InsightsPortal;
using LookerCommon;
using Microsoft.Extensions.Configuration;

namespace Insights.Tests.Looker;

public class LookerClientTests : IClassFixture<LookerStandIn>
{
    private readonly LookerStandIn looker;

    public LookerClientTests(LookerStandIn looker) => this.looker = looker;

    /// <summary>
    /// Sits in front of a real HttpClientHandler and keeps every request it forwards, so a test can
    /// inspect URLs and Authorization headers after the calls have completed.
    /// </summary>
    private class Recorder : DelegatingHandler
    {
        public readonly List<HttpRequestMessage> Requests = new();
        public Recorder() : base(new HttpClientHandler()) { }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Requests.Add(request);
            return base.SendAsync(request, cancellationToken);
        }
    }

    [Fact]
    public async Task AdminSessionIsOpenedOnceAndReused()
    {
        // The two clients are built on separate handlers, so the assertions below pass only if the
        // login token outlives a single HttpsLookerClient instance.
        var first = new Recorder();
        var second = new Recorder();

        var me = await looker.LookerClient(first).GetResponseAsync(ApiEndpoints.Me, HttpMethod.Get);
        var attributes = await looker.LookerClient(second).GetResponseAsync(ApiEndpoints.UserAttributes, HttpMethod.Get);

        Assert.True(me.IsSuccessStatusCode && attributes.IsSuccessStatusCode);
        var all = first.Requests.Concat(second.Requests).ToList();
        // Across both clients exactly one request goes to the login path, so the second call
        // reused the session instead of logging in again.
        Assert.Single(all, r => r.RequestUri.AbsolutePath == "/api/4.0/login");
        // Distinct collapses the bearer parameters of all authorized requests, and Single requires
        // them to be one value.
        Assert.Single(all.Where(r => r.Headers.Authorization != null).Select(r => r.Headers.Authorization.Parameter).Distinct());
    }

    [Fact]
    public async Task WrongCredentialsFailTheLogin()
    {
        // The base URL is the fixture's, so the request reaches the server, but the client id and
        // secret are made up and no admin email or password keys are set.
        var settings = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["Looker:base_url"] = looker.Settings["Looker:base_url"], ["Looker:client_id"] = "someone", ["Looker:client_secret"] = "guess" })
            .Build();
        // Built directly rather than through LookerClient() so that these settings are used in
        // place of the fixture's.
        var client = new HttpsLookerClient(new HttpClient(), settings, new InsightsProvisioning.Common.TransientErrorPolicy(looker.Telemetry), looker.Telemetry);

        // A refused login surfaces as a LookerRequestException thrown from GetResponseAsync, not
        // as an unsuccessful response.
        await Assert.ThrowsAsync<LookerRequestException>(() => client.GetResponseAsync(ApiEndpoints.Me, HttpMethod.Get));
    }

    [Fact]
    public async Task LookerRefusalsBecomeThePortalsErrorCodes()
    {
        var portal = looker.PortalClient();
        // The folder is created here first, so posting the same name under the same parent below
        // is a duplicate.
        var folder = (await portal.PostAsync<Folder>(ApiEndpoints.Folders, new Folder { Name = "Refusals", ParentId = "1" })).Result;
        var dashboard = new Dashboard { Title = "Costs", FolderId = folder.Id };
        Assert.True((await portal.PostAsync<Dashboard>(ApiEndpoints.Dashboards, dashboard)).IsSuccess);

        // The repeated dashboard maps to the portal's ValidationFailed, while the repeated folder
        // keeps the Looker-specific not-unique code.
        var sameTitle = await portal.PostAsync<Dashboard>(ApiEndpoints.Dashboards, dashboard);
        var sameFolder = await portal.PostAsync<Folder>(ApiEndpoints.Folders, new Folder { Name = "Refusals", ParentId = "1" });
        // Id "404" has no dashboard on the server; reading it as a typed Dashboard and as raw
        // bytes must both map to DashboardNotExist.
        var missing = await portal.GetAsync<Dashboard>(ApiEndpoints.DashboardWithId("404"));
        var missingBytes = await portal.GetAsync<byte[]>(ApiEndpoints.DashboardWithId("404"));

        Assert.Equal(ErrorCodes.ValidationFailed, sameTitle.Error.ErrorCode);
        Assert.Equal(LookerErrorCodes.UnableToCreateNotUniqueValue, sameFolder.Error.ErrorCode);
        Assert.Equal(ErrorCodes.DashboardNotExist, missing.Error.ErrorCode);
        Assert.Equal(ErrorCodes.DashboardNotExist, missingBytes.Error?.ErrorCode);
        // With throwOnFailure the same refusal is thrown as LookerRequestException instead of
        // being returned in the result.
        await Assert.ThrowsAsync<LookerRequestException>(() =>
            portal.GetAsync<Dashboard>(ApiEndpoints.DashboardWithId("404"), throwOnFailure: true, throwOnFailureReason: "No dashboard"));
    }

    [Fact]
    public async Task An_embed_user_is_disabled_and_enabled_by_identity_user_and_tenant()
    {
        var portal = looker.PortalClient();
        // Random user and tenant ids keep this embed user apart from anything other tests created
        // on the shared server.
        var (userId, tenantId) = (Guid.NewGuid().ToString(), Guid.NewGuid().ToString());
        // The embed user is looked up by this id, which GetExternalUserId builds from both the
        // user id and the tenant id.
        var externalId = LookerHelpers.GetExternalUserId(userId, tenantId);
        // The embed user is set up through the SSO URL: it is requested, then fetched, and the
        // fetch must succeed before the disable and enable calls run.
        var sso = await portal.PostAsync<InsightsPortal.Looker.UrlResponse>(ApiEndpoints.EmbedSsoUrl, new InsightsPortal.Looker.SsoEmbedParams
        {
            TargetUrl = "http://127.0.0.1/embed/dashboards-next/1", ExternalUserId = externalId, ExternalGroupId = tenantId, FirstName = "Ada",
        });
        Assert.True((await portal.GetAsync<string>(sso.Result.Url)).IsSuccess);

        // UpdateLookerUserDisabledAsync takes the identity user and tenant ids, not a Looker id;
        // the flag is read back through the external-id endpoint after each call.
        await looker.LookerClient().UpdateLookerUserDisabledAsync(userId, tenantId, isDisabled: true);
        var disabled = await portal.GetAsync<User>(ApiEndpoints.UserFromExternalUserId(externalId));
        await looker.LookerClient().UpdateLookerUserDisabledAsync(userId, tenantId, isDisabled: false);
        var enabled = await portal.GetAsync<User>(ApiEndpoints.UserFromExternalUserId(externalId));

        // One tuple comparison checks both states: disabled after the first call, enabled after
        // the second.
        Assert.Equal((true, false), (disabled.Result.IsDisabled, enabled.Result.IsDisabled));
        await looker.LookerClient().UpdateLookerUserDisabledAsync(Guid.NewGuid().ToString(), tenantId, isDisabled: true); // no such Looker user: nothing to do

        // a user attribute that Looker refuses to set fails the caller (the JSON custom fields jobs)
        await Assert.ThrowsAsync<LookerRequestException>(() => new InsightsPortal.JsonCustomFields.LookerAttributesHandler(portal, looker.Telemetry)
            .SetVisibilityInBulk(tenantId, new long[] { 404 }));
    }
}
