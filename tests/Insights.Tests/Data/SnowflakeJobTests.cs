/*
 * Exercises the ROI manual-value and JSON custom-field controllers against the database that the
 * SnowflakeStandIn fixture starts, with seeded rows keyed by its static Tenant. Each test seeds
 * what it needs through PipelineWritesAsync, takes a fresh controller from the fixture and calls
 * its action methods directly. It then parses the returned ContentResult with Body and asserts on
 * its result or error member. One fixture instance serves every test of the class, so all of them
 * share the tenant and the database connection.
 */
using InsightsPortal;
using InsightsPortal.JsonCustomFields;
using InsightsPortal.MetadataContext;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using Xunit;
using static Insights.Tests.Data.SnowflakeStandIn;

namespace Insights.Tests.Data;

public class SnowflakeJobTests : IClassFixture<SnowflakeStandIn>
{
    /// <summary>
    /// Set once by xUnit, which builds the fixture before the first test of the class and disposes
    /// it after the last.
    /// </summary>
    private readonly SnowflakeStandIn _db;

    public SnowflakeJobTests(SnowflakeStandIn db) => _db = db;

    [Fact]
    public async Task Process_metadata_saved_for_two_processes_reads_back_both()
    {
        // Two processes with hash keys h1 and h2 exist for the tenant before any metadata is
        // saved, and the next statement adds the matching HASHKEYS rows.
        await _db.PipelineWritesAsync($"INSERT INTO @schema.JOBS (ID, TENANTKEY, PROCESSNAME, HASHKEY) VALUES (1, '{Tenant}', 'Invoices', 'h1'), (2, '{Tenant}', 'Orders', 'h2')");
        await _db.PipelineWritesAsync("INSERT INTO @schema.HASHKEYS (HASHKEY) VALUES ('h1'), ('h2')");
        var controller = _db.RoiManualValues();

        await controller.SetProcessMetadataAsync(new() { new() { ProcessName = "Invoices", ProcessTimeInMinutes = 5, CostPerHour = 30 }, new() { ProcessName = "Orders", ProcessTimeInMinutes = 7 } }, "account", Tenant);
        // The second save sends Orders alone. The expected rows show Invoices kept as first saved,
        // Orders changed from 7 to 8 minutes, and the CostPerHour left unset for Orders read back
        // as 1.
        await controller.SetProcessMetadataAsync(new() { new() { ProcessName = "Orders", ProcessTimeInMinutes = 8 } }, "account", Tenant);
        var saved = Body(await controller.GetMetadataAsync("ProcessMetadata", "account", Tenant))["result"];

        // Sorted before comparing, so the check does not depend on the order in which rows come
        // back.
        Assert.Equal(new[] { "Invoices:5:30", "Orders:8:1" }, saved.Select(e => $"{e["processname"]}:{e["processtimeinminutes"]}:{e["costperhour"]}").OrderBy(s => s));
        Assert.True((bool)Body(await controller.IsMetadataSet("ProcessMetadata", "account", Tenant))["result"]);
    }

    [Fact]
    public async Task Queue_metadata_is_saved_for_the_tenants_queues_only()
    {
        await _db.PipelineWritesAsync($"INSERT INTO @schema.QUEUEITEMS (ID, TENANTKEY, QUEUENAME) VALUES (1, '{Tenant}', 'Claims')");
        var controller = _db.RoiManualValues();

        // Elsewhere has no QUEUEITEMS row for the tenant, and Single below proves that only Claims
        // was saved.
        await controller.SetQueueMetadataAsync(new() { new() { QueueName = "Claims", QueueTimeInMinutes = 3 }, new() { QueueName = "Elsewhere", QueueTimeInMinutes = 4 } }, "account", Tenant);

        var saved = Body(await controller.GetMetadataAsync("QueueMetadata", "account", Tenant))["result"].Single();
        Assert.Equal(("Claims", 3.0), ((string)saved["queuename"], (double)saved["queuetimeinminutes"]));
    }

    [Fact]
    public async Task A_custom_field_added_renamed_and_deleted_shows_each_change()
    {
        var controller = _db.RoiManualValues();
        // Renders each field as id:name:visibility joined by commas, so an empty list gives an
        // empty string.
        async Task<string> Fields() => string.Join(",", Body(await controller.GetCustomFields("QueueMetadata", "account", Tenant))["result"]
            .Select(f => $"{f["customfieldid"]}:{f["customfieldname"]}:{f["customfieldvisibility"]}"));

        await controller.AddCustomField("QueueMetadata", new() { CustomFieldId = 2, CustomFieldName = "Savings", CustomFieldVisibility = "true" }, "account", Tenant);
        Assert.Equal("2:Savings:true", await Fields());
        // The same id 2 with a new name and visibility, so the field is changed in place rather
        // than added a second time.
        await controller.UpdateCustomField("QueueMetadata", new() { CustomFieldId = 2, CustomFieldName = "Net savings", CustomFieldVisibility = "false" }, "account", Tenant);
        Assert.Equal("2:Net savings:false", await Fields());
        await controller.DeleteCustomField("QueueMetadata", 2, "account", Tenant);
        Assert.Equal("", await Fields());
    }

    [Fact]
    public async Task An_unknown_metadata_type_or_a_negative_time_is_a_bad_request()
    {
        // Two controllers are needed because Signed gives each its own HttpContext, and so its own
        // Response.StatusCode to check.
        var unknownType = _db.RoiManualValues();
        var negativeTime = _db.RoiManualValues();

        var typeError = Body(await unknownType.GetCustomFields("RobotMetadata", "account", Tenant))["error"];
        var timeError = JObject.Parse(((ContentResult)await negativeTime.SetProcessMetadataAsync(new() { new() { ProcessName = "Invoices", ProcessTimeInMinutes = -1 } }, "account", Tenant)).Content)["error"];

        Assert.Equal((400, (int)ClientErrorCode.InvalidMetadataType), (unknownType.Response.StatusCode, (int)typeError["errorCode"]));
        Assert.Equal((400, (int)ClientErrorCode.InvalidUserInput), (negativeTime.Response.StatusCode, (int)timeError["errorCode"]));
    }

    [Fact]
    public async Task A_json_field_enabled_for_a_process_is_kept_and_shown_as_processing()
    {
        // Three field names are listed for Invoices, but the expected list below holds only amount
        // and customer.
        await _db.PipelineWritesAsync($"INSERT INTO @schema.RobotDynamicJsonMetadata (TenantKey, ProcessName, Fields) SELECT '{Tenant}', 'Invoices', PARSE_JSON('[\"amount\", \"customer\", \"robotName\"]')");
        // The embed login creates the tenant's Looker group before the custom-fields handler,
        // which is also built on the Looker client, is used.
        await _db.OpenDashboardsAsync();
        var controller = _db.CustomFields();
        async Task<JToken> Fields() => Body(await controller.GetProcessMetadataAsync(null, "account", Tenant))["result"].Single(o => (string)o["objectName"] == "Invoices")["fields"];

        Assert.Equal(new[] { "amount", "customer" }, (await Fields()).Select(f => (string)f["name"]));
        // Enables amount with type number, and the read-back then shows it enabled, typed and with
        // status Processing.
        await controller.UpdateProcessMetadataAsync(new() { new() { ObjectName = "Invoices", Fields = new() { new() { Name = "amount", Type = "number", Enabled = true } } } }, "account", Tenant);

        var amount = (await Fields()).First();
        Assert.Equal((true, "number", JsonEtlStatus.Processing), ((bool)amount["enabled"], (string)amount["type"], (JsonEtlStatus)(int)amount["status"]));
    }
}
