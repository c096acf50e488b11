/*
 * Runs the metadata and JSON custom field code against RecordingAccessor for both schema types and
 * checks the SQL text and parameters it produces, with no database. Each test builds its objects
 * through Schema.Of, so the same assertions cover Snowflake's ? markers and SQL Server's numbered
 * @n markers. Recorded commands are read by their position in call order.
 */
using InsightsPortal.DataAccess;
using InsightsPortal.JsonCustomFields;
using InsightsPortal.MetadataContext;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace Insights.Tests.Data;

public class MetadataQueryTests
{
    /// <summary>
    /// Builds a handler over the recording accessor with an empty configuration and the schema's
    /// factory, ROI query and insights query.
    /// </summary>
    private static MetadataHandler Handler(Schema schema, RecordingAccessor accessor)
        => new(new ConfigurationBuilder().Build(), accessor, new NullTelemetry(), schema.Factory, schema.Roi, schema.Query);

    [Theory]
    [InlineData(SchemaType.Snowflake, "INSERT INTO DB.READ.\"PROCESSMETADATA\"", "VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?), (?,?,?,?,?,?,?,?,?,?,?,?,?,?);")]
    [InlineData(SchemaType.SqlServer, "INSERT INTO [read].\"PROCESSMETADATA\"", "VALUES (@1,@2,@3,@4,@5,@6,@7,@8,@9,@10,@11,@12,@13,@14), (@15,@16,@17,@18,@19,@20,@21,@22,@23,@24,@25,@26,@27,@28);")]
    public async Task Process_metadata_is_saved_for_known_processes_in_one_insert_then_deduplicated(SchemaType type, string into, string values)
    {
        var schema = Schema.Of(type);
        // The lookup is answered with two rows whose process-name column holds A and B, so only
        // those count as known and the entry Gone is left out of the insert.
        var accessor = new RecordingAccessor { Answer = _ => $"[{{\"{schema.Roi.GetProcessName()}\":\"A\"}},{{\"{schema.Roi.GetProcessName()}\":\"B\"}}]" };
        var entries = new List<ProcessMetadataEntry> { new() { ProcessName = "A" }, new() { ProcessName = "Gone" }, new() { ProcessName = "B" } };
        var handler = Handler(schema, accessor);
        handler.EnsureMetadataPayload(entries, MetadataType.ProcessMetadata);

        Assert.True(await handler.UpdateMetadataAsync("account", "tenant", entries, MetadataType.ProcessMetadata));

        // Commands[0] is the lookup answered above, Commands[1] the insert, and Commands[2] the
        // delete that removes duplicates.
        var insert = accessor.Commands[1];
        Assert.Contains(into, insert.QueryText);
        Assert.Contains(values, insert.QueryText);
        // Each row carries 14 values, so two rows give 28; index 15 is the second value of the
        // second row (14 + 1), where B sits just as A sits at index 1. Assert.Equal compares boxed
        // values, so 1.0 must be a double.
        Assert.Equal(new object[] { "tenant", "A", 1.0 }, insert.Parameters.Take(3).Select(p => p.Value));
        Assert.Equal("B", insert.Parameters[15].Value);
        Assert.Equal(28, insert.Parameters.Count);
        Assert.Equal(QueryCommandType.Delete, accessor.Commands[2].QueryType);
    }

    [Fact]
    public async Task A_custom_field_id_outside_1_to_10_is_refused_before_any_query()
    {
        var accessor = new RecordingAccessor();
        var handler = Handler(Schema.Of(SchemaType.SqlServer), accessor);

        await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => handler.InsertCustomFieldAsync("tenant", MetadataType.QueueMetadata, new CustomFieldEntry { CustomFieldId = 11, CustomFieldName = "x" }));
        // No command was recorded, so the id check runs before any SQL is built or sent.
        Assert.Empty(accessor.Commands);
    }

    [Theory]
    [InlineData(SchemaType.Snowflake, "TABLE(FLATTEN(t1.OUTPUTFIELDS))", "TABLE(FLATTEN(t1.SPECIFICFIELDS))")]
    [InlineData(SchemaType.SqlServer, "QueueJsonType = 'OUTPUT'", "QueueJsonType = 'SPECIFICSDATA'")]
    public async Task Queue_json_fields_are_read_for_each_queue_json_type(SchemaType type, string outputQuery, string specificQuery)
    {
        var schema = Schema.Of(type);
        var accessor = new RecordingAccessor();

        await new JsonCustomFieldsDB(accessor, schema.Factory, schema.Query).GetAllFieldsFromDB("tenant", JsonObjectType.QUEUE);

        // A queue read issues three queries: the first holds the SPECIFICSDATA form and the third
        // the OUTPUT form, which also labels its rows with the literal 'OUTPUT'.
        Assert.Equal(3, accessor.Commands.Count);
        Assert.Contains(specificQuery, accessor.Commands[0].QueryText);
        Assert.Contains(outputQuery, accessor.Commands[2].QueryText);
        Assert.Contains("'OUTPUT' AS QueueJsonType", accessor.Commands[2].QueryText);
    }

    [Theory]
    [InlineData(SchemaType.Snowflake, "VALUES (?,?,?,?,?,?,?),(?,?,?,?,?,?,?)", "SYSDATE()")]
    [InlineData(SchemaType.SqlServer, "VALUES (@1,@2,@3,@4,@5,@6,@7),(@8,@9,@10,@11,@12,@13,@14)", "GETUTCDATE()")]
    public async Task Json_settings_are_merged_in_one_statement(SchemaType type, string values, string now)
    {
        var schema = Schema.Of(type);
        var accessor = new RecordingAccessor();
        var fields = new List<JsonCustomField>
        {
            new() { DatabaseRecordId = 4, Enabled = true, ObjectName = "Invoices", FieldName = "amount" },
            new() { DatabaseRecordId = 5, Enabled = true, ObjectName = "Orders", FieldName = "id", QueueJsonType = "OUTPUT" }
        };

        await new JsonCustomFieldsDB(accessor, schema.Factory, schema.Query).UpdateFields("tenant", fields);

        // Single() fails unless both fields went into exactly one MERGE statement of two
        // seven-value rows.
        var merge = accessor.Commands.Single();
        Assert.Contains($"MERGE INTO {schema.Query.GetSchema()}.JsonSettings", merge.QueryText);
        Assert.Contains(values, merge.QueryText);
        Assert.Contains(now, merge.QueryText);
        // The first row's seven values in order; the id must be the long 4L, since a boxed int 4
        // does not equal it.
        Assert.Equal(new object[] { 4L, true, "Invoices", "amount", false, DBNull.Value, "tenant" }, merge.Parameters.Take(7).Select(p => p.Value));
    }
}
