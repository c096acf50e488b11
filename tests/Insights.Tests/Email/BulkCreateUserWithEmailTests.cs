/*
 * Drives the invitation endpoint of the real portal, built by WebApplicationFactory, against
 * identity, OrchestratorServer, licensing and SendGrid endpoints served by one local app. A
 * separate SMTP server process writes delivered mail to a temporary maildir. xUnit makes a new
 * instance for every test, so InitializeAsync and DisposeAsync give each test its own servers,
 * SMTP port, maildir and invited user id. A test builds a portal with Portal and its setting
 * overrides, signs in, posts with InviteUmaAsync, then checks the answer, the user list and either
 * Mails or SendGridServer.Sent.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using InsightsPortal.Email.Handlers;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using StandIns;
using Xunit;

namespace Insights.Tests.Email;

// POST api/BulkCreateUserWithEmail on the portal's own Program and Startup (Development settings), with the identity,
// Orchestrator, licence and SendGrid stand-ins and Debian's SMTP server on free ports. The stand-ins keep static
// state, so these run alone (with the provisioning tests).
[Collection(nameof(Provisioning.TenantServiceInstanceTests))]
public class BulkCreateUserWithEmailTests : IAsyncLifetime
{
    private readonly Guid _uma = Guid.NewGuid(); // the portal's in-memory permission data outlives a test
    /// <summary>
    /// Unique per test, and removed in DisposeAsync.
    /// </summary>
    private readonly string _maildir = Path.Combine(Path.GetTempPath(), "insights-smtp-" + Guid.NewGuid());
    private WebApplication _outside;
    private Process _smtp;
    private int _smtpPort;

    public async Task InitializeAsync()
    {
        var builder = WebApplication.CreateBuilder();
        builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "StandIns.appsettings.json"));
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _outside = builder.Build();
        // All four servers share this one app, so a single URL serves every outside setting in
        // Portal.
        IdentityServer.Map(_outside);
        OrchestratorServer.Map(_outside);
        LicensingServer.Map(_outside);
        SendGridServer.Map(_outside);
        await _outside.StartAsync();

        // Binds port 0 to learn a free port, then releases it so the SMTP server can bind that
        // port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _smtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _smtp = await SmtpServer.StartAsync(_smtpPort, "insights", "insights-smtp", _maildir);
        // Setup fails here if StartAsync gave no process back.
        Assert.NotNull(_smtp);
    }

    public async Task DisposeAsync()
    {
        // Null-conditional because setup may have failed before _smtp was set.
        _smtp?.Kill();
        _smtp?.Dispose();
        await _outside.DisposeAsync();
        if (Directory.Exists(_maildir))
        {
            Directory.Delete(_maildir, true);
        }
    }

    private WebApplicationFactory<InsightsPortal.Program> Portal(bool onPrem, params (string Key, string Value)[] settings)
    {
        var outside = _outside.Urls.First();
        // onPrem becomes FeatureManagement:Msi as True or False, and every outside URL points at
        // the one local app.
        var all = new Dictionary<string, string>
        {
            ["FeatureManagement:Msi"] = onPrem.ToString(), ["Cis:url"] = outside, ["CloudPlatform:base_url"] = outside,
            ["Licensing:url"] = outside, ["Looker:base_url"] = outside, ["SendGrid:host"] = outside,
            ["SmtpConfig:port"] = _smtpPort.ToString(), ["PortalUrl:url"] = "http://127.0.0.1:5000/insights",
        };
        // An override replaces a base entry with the same key, so a test can change existing keys
        // or add new ones such as SendGrid:ApiKey.
        foreach (var (key, value) in settings)
        {
            all[key] = value;
        }
        // The in-memory settings are added after the portal's own configuration sources, so their
        // values take precedence.
        return new WebApplicationFactory<InsightsPortal.Program>()
            .WithWebHostBuilder(b => b.ConfigureAppConfiguration((_, config) => config.AddInMemoryCollection(all)));
    }

    /// <summary>Signs in as the organisation admin of DefaultTenant; the first SupportedActions makes the tenant's roles and the admin an Admin.</summary>
    private async Task<HttpClient> SignInAsync(WebApplicationFactory<InsightsPortal.Program> portal)
    {
        // Uses the password grant for the admin user at the identity app's token endpoint.
        var token = await new HttpClient().PostAsync(_outside.Urls.First() + "/connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "password", ["username"] = "admin", ["password"] = "insights", ["scope"] = "Insights",
        }));
        var client = portal.CreateClient();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",
            JsonDocument.Parse(await token.Content.ReadAsStringAsync()).RootElement.GetProperty("access_token").GetString());
        // Asserting OK here stops the test before the invitation if the role setup failed.
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("api/SupportedActions")).StatusCode);
        return client;
    }

    /// <summary>
    /// Sends one invited user with id _uma and no roles, who is also the single recipient, with
    /// locale fr. The $$ raw string leaves single braces as JSON and fills only the double-brace
    /// holes.
    /// </summary>
    private Task<HttpResponseMessage> InviteUmaAsync(HttpClient client, string templateType = "UserInvite", string name = "Uma User") =>
        client.PostAsync("api/BulkCreateUserWithEmail", new StringContent($$"""
            { "users": [ { "id": "{{_uma}}", "name": "{{name}}", "email": "uma@insights.local", "roles": [] } ],
              "sendEmail": { "templateType": "{{templateType}}", "subject": "Join Insights", "fromName": "Insights", "locale": "fr",
                "recipients": [ { "userId": "{{_uma}}", "dynamicTemplateData": {} } ] } }
            """, Encoding.UTF8, "application/json"));

    /// <summary>
    /// Delivered messages sit in the maildir's new folder; when that folder is absent, the result
    /// is empty.
    /// </summary>
    private string[] Mails() => Directory.Exists(Path.Combine(_maildir, "new"))
        ? Directory.GetFiles(Path.Combine(_maildir, "new")).Select(File.ReadAllText).ToArray()
        : Array.Empty<string>();

    [Fact]
    public async Task On_premises_the_new_user_is_created_and_invited_through_the_SMTP_server()
    {
        await using var portal = Portal(onPrem: true);
        var client = await SignInAsync(portal);

        // A name with an ampersand shows the two encodings: the To header keeps it as is, while
        // the HTML body escapes it to &amp;.
        var response = await InviteUmaAsync(client, name: "Uma & Ulf");

        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        Assert.Contains("uma@insights.local", await client.GetStringAsync("api/User"));
        var mail = Assert.Single(Mails());
        Assert.Contains("To: Uma & Ulf <uma@insights.local>", mail);
        Assert.Contains("Hello Uma &amp; Ulf,", mail);
        Assert.Contains("Ada Admin (admin@insights.local) has invited you to Insights in the tenant DefaultTenant.", mail);
        // The link is PortalUrl:url with /home appended.
        Assert.Contains("href=\"http://127.0.0.1:5000/insights/home\"", mail);
    }

    [Fact]
    public async Task In_the_cloud_the_invitation_goes_to_SendGrid_with_the_template_and_the_tenant_link()
    {
        // Only an en template id is configured while the request asks for fr, and the expected
        // template_id shows that this id is used.
        await using var portal = Portal(onPrem: false, ("SendGrid:ApiKey", "insights-sendgrid-key"), ("SendGrid:TemplateIds:UserInvite-en", "d-invite"));
        var client = await SignInAsync(portal);
        // Sent is static and shared, so it is cleared after sign-in and before the invitation.
        SendGridServer.Sent.Clear();

        Assert.Equal(HttpStatusCode.Created, (await InviteUmaAsync(client)).StatusCode);

        var mail = Assert.Single(SendGridServer.Sent);
        Assert.Equal("d-invite", (string)mail["template_id"]);
        var to = mail["personalizations"]![0]!;
        Assert.Equal("uma@insights.local", (string)to["to"]![0]!["email"]);
        // The cloud link starts with the CloudPlatform base URL and ends in the DefaultTenant home
        // path.
        Assert.Equal($"{_outside.Urls.First()}/insightsorg/DefaultTenant/insights_/home", (string)to["dynamic_template_data"]!["insightsHomePageLink"]);
    }

    [Fact]
    public async Task An_unknown_template_type_creates_the_user_but_sends_nothing()
    {
        await using var portal = Portal(onPrem: true);
        var client = await SignInAsync(portal);

        var response = await InviteUmaAsync(client, templateType: "Welcome");

        // The user is still created and the answer names the unsupported type, yet no mail file
        // appears.
        Assert.Contains("Unsupported EmailTemplateType: 'Welcome'", await response.Content.ReadAsStringAsync());
        Assert.Contains("uma@insights.local", await client.GetStringAsync("api/User"));
        Assert.Empty(Mails());
    }

    [Fact]
    public async Task With_a_TLS_version_set_no_invitation_goes_to_an_SMTP_server_without_encryption()
    {
        // With a TLS version required, sending to the unencrypted SMTP server fails with
        // UnableToSendEmail and nothing is delivered.
        await using var portal = Portal(onPrem: true, ("SmtpConfig:tls_version", "Tls12"));
        var client = await SignInAsync(portal);

        var response = await InviteUmaAsync(client);

        Assert.Contains($"\"errorCode\":{(int)InsightsPortal.ClientErrorCode.UnableToSendEmail}", await response.Content.ReadAsStringAsync());
        Assert.Empty(Mails());
    }

    [Fact]
    public async Task In_the_cloud_a_template_type_without_template_data_is_an_error_answer()
    {
        await using var portal = Portal(onPrem: false, ("SendGrid:ApiKey", "insights-sendgrid-key"));
        var client = await SignInAsync(portal);

        // No template id is configured for this type, so the answer carries UnableToSendEmail.
        var response = await InviteUmaAsync(client, templateType: "1");

        Assert.Contains($"\"errorCode\":{(int)InsightsPortal.ClientErrorCode.UnableToSendEmail}", await response.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// On premises, an SMTP password picks the SMTP handler and an empty one picks
    /// NoEmailServerHandler. In the cloud, the SendGrid key decides the same way, whatever the SMTP
    /// password.
    /// </summary>
    [Theory]
    [InlineData(true, "insights-smtp", null, typeof(SmtpEmailServiceHandler))]
    [InlineData(true, "", null, typeof(NoEmailServerHandler))]
    [InlineData(false, "insights-smtp", "insights-sendgrid-key", typeof(SendGridEmailServiceHandler))]
    [InlineData(false, "insights-smtp", "", typeof(NoEmailServerHandler))]
    public async Task The_email_handler_is_SMTP_on_premises_and_SendGrid_in_the_cloud_when_configured(bool onPrem, string smtpPassword, string sendGridKey, Type handler)
    {
        await using var portal = Portal(onPrem, ("SmtpConfig:password", smtpPassword), ("SendGrid:ApiKey", sendGridKey));

        Assert.IsType(handler, portal.Services.GetRequiredService<IEmailServiceHandler>());
    }
}
