/*
 * Starts a Looker server and a Snowflake server on loopback, then builds the portal's data classes
 * pointed at the latter. InitializeAsync must run before anything else: it learns the Snowflake
 * server's port only after StartAsync and writes it into Settings. It then creates Accessor, Query
 * and Roi from those settings, with Roi wrapping Query. PipelineWritesAsync and the controller
 * factories reuse these shared objects, while each controller gets its own cache, HTTP context and
 * allow-all authorization.
 */
using System.Data;
using Common.Telemetry;
using InsightsPortal;
using InsightsPortal.Controllers;
using InsightsPortal.DataAccess;
using InsightsPortal.DataAccess.Snowflake;
using InsightsPortal.JsonCustomFields;
using InsightsPortal.MetadataContext;
using InsightsPortal.MetadataContext.Snowflake;
using InsightsPortal.Services;
using Insights.Tests.Looker;
using LookerCommon;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Insights.Tests.Data;

/// <summary>The Snowflake and Looker stand-ins, and the portal's data classes joined as its Startup joins them
/// (Snowflake:enabled), reaching the Snowflake stand-in through the real Snowflake.Data driver.</summary>
public sealed class SnowflakeStandIn : IAsyncLifetime
{
    /// <summary>
    /// Created once when the type is first used; it is static so that test classes can reach it
    /// through using static.
    /// </summary>
    public static readonly string Tenant = Guid.NewGuid().ToString();
    private readonly LookerStandIn _looker = new();
    private readonly NullTelemetry _telemetry = new();
    private WebApplication _app;
    public IConfiguration Settings { get; private set; }
    public IDataAccessor Accessor { get; private set; }
    /// <summary>
    /// Needs no settings, so it is ready before InitializeAsync runs.
    /// </summary>
    public IQueryCommandFactory Factory { get; } = new SnowflakeQueryCommandFactory();
    public IInsightsQuery Query { get; private set; }
    public RoiInsightsQuery Roi { get; private set; }

    public async Task InitializeAsync()
    {
        await _looker.InitializeAsync();
        // The content root and the JSON settings file both come from the test output directory.
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "StandIns.appsettings.json"));
        // Port 0 lets the system pick a free port, and the actual port is read back once the
        // server has started.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        StandIns.SnowflakeServer.Map(_app);
        await _app.StartAsync();

        var standIn = _app.Configuration.GetSection("Snowflake");
        // Only one URL was configured, so the first bound address carries the chosen port.
        var port = new Uri(_app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First()).Port;
        // Besides the user name, the user value carries port and scheme pairs in connection-string
        // form, using the port found above. Password, database and schema come from the Snowflake
        // section of StandIns.appsettings.json.
        Settings = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["Snowflake:account"] = "insights", ["Snowflake:host"] = "127.0.0.1", ["Snowflake:role"] = "PORTAL",
            ["Snowflake:warehouse"] = "PORTAL_WH", ["Snowflake:user"] = $"portal;port={port};scheme=http",
            ["Snowflake:password"] = standIn["Users:portal"], ["Snowflake:read_db"] = standIn["Database"], ["Snowflake:schema"] = standIn["Schema"],
        }).Build();
        Accessor = new SnowflakeAccessor(Settings, _telemetry);
        Query = new SnowflakeInsightsQuery(Settings);
        Roi = new SnowflakeRoiInsightsQuery(Query);
    }

    /// <summary>Rows that the data pipeline would write (the portal only reads these tables).</summary>
    public async Task PipelineWritesAsync(string sql)
        => await Accessor.ExecuteNonQueryAsync(Factory.CreateQueryCommand(QueryCommandType.Insert, sql.Replace("@schema", Query.GetSchema())));

    /// <summary>
    /// Each call builds a new MemoryCache, so nothing one controller caches is seen by the next.
    /// </summary>
    public RoiManualValuesController RoiManualValues() => Signed(new RoiManualValuesController(
        new MetadataHandler(Settings, Accessor, _telemetry, Factory, Roi, Query), new MemoryCache(new MemoryCacheOptions()), _telemetry, new Allow()));

    /// <summary>
    /// The custom-fields handler joins database access over the same Accessor, Factory and Query
    /// with Looker user attributes read through the Looker portal client.
    /// </summary>
    public CustomFieldsController CustomFields() => Signed(new CustomFieldsController(_telemetry, new Allow(), new JsonCustomFieldsHandler(
        new JsonCustomFieldsDB(Accessor, Factory, Query), new LookerAttributesHandler(_looker.PortalClient(), _telemetry), _telemetry)));

    /// <summary>An embed login of a user of the tenant, which makes the tenant's Looker group.</summary>
    public async Task OpenDashboardsAsync()
    {
        // Asks for an embed SSO URL with the Tenant as external group. It then opens that URL and
        // requires a success status, as a browser would.
        var sso = await _looker.PortalClient().PostAsync<JObject>(ApiEndpoints.EmbedSsoUrl,
            new { target_url = "http://127.0.0.1/embed/dashboards/1", external_user_id = "ada", external_group_id = Tenant });
        (await new HttpClient().GetAsync((string)sso.Result["url"])).EnsureSuccessStatusCode();
    }

    /// <summary>The body that a controller's answer carries, parsed.</summary>
    public static JObject Body(ActionResult result) => JObject.Parse(((ContentResult)result).Content);

    private static T Signed<T>(T controller) where T : ControllerBase
    {
        // A fresh DefaultHttpContext per controller keeps status codes apart. A new random user id
        // is stored under RequestConstants.UserId.
        controller.ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext() };
        controller.HttpContext.Items[RequestConstants.UserId] = Guid.NewGuid().ToString();
        return controller;
    }

    // The permission checks have their own tests (Permission/); here every user may.
    private class Allow : AuthorizationHelper
    {
        public Allow() : base(null) { }
        /// <summary>
        /// Every check passes, and every requested action is reported as supported.
        /// </summary>
        public override Task<bool> IsAuthorizedAsync(string accountId, string tenantId, Guid userId, string action, string resourceSuffix = null) => Task.FromResult(true);
        public override Task<IEnumerable<string>> GetSupportedActionsAsync(string accountId, string tenantId, Guid userId, IList<string> actions) => Task.FromResult<IEnumerable<string>>(actions);
    }

    public async Task DisposeAsync()
    {
        // The Snowflake app is stopped first, then the Looker server that InitializeAsync started
        // first.
        await _app.DisposeAsync();
        await _looker.DisposeAsync();
    }
}
