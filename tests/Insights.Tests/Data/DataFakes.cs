/*
 * Test doubles for the data layer. NullTelemetry discards telemetry, RecordingAccessor captures
 * commands instead of running them, and Schema builds the Snowflake or SQL Server query objects
 * from fixed configuration. FlakyAccessor drives the real AbstractDataAccessor execution path
 * against in-memory command and connection objects that fail on cue. Tests pair Schema with
 * RecordingAccessor to inspect generated SQL, and use FlakyAccessor alone to observe retries.
 */
using System.Data;
using SchemaType = InsightsPortal.DataAccess.SchemaType;
using System.Data.Common;
using Common.Telemetry;
using InsightsPortal.DataAccess;
using InsightsPortal.DataAccess.Snowflake;
using InsightsPortal.DataAccess.SqlServer;
using InsightsPortal.MetadataContext;
using InsightsPortal.MetadataContext.Snowflake;
using InsightsPortal.MetadataContext.SqlServer;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;

namespace Insights.Tests.Data;

class NullTelemetry : IInsightsTelemetryClient
{
    public void TrackException(Exception exception) { }
    public void TrackTrace(string message, SeverityLevel level = SeverityLevel.Information) { }
}

// Keeps the commands it is given; answers queries with Answer.
class RecordingAccessor : IDataAccessor
{
    /// <summary>
    /// Filled in call order, so tests read commands by index; it is never cleared, so each test
    /// needs its own accessor.
    /// </summary>
    public readonly List<QueryCommand> Commands = new();
    /// <summary>
    /// The default answer is an empty JSON array, so code that reads rows from a query sees none.
    /// </summary>
    public Func<QueryCommand, string> Answer = _ => "[]";

    public Task<string> ExecuteQueryAsync(QueryCommand queryCommand)
    {
        Commands.Add(queryCommand);
        return Task.FromResult(Answer(queryCommand));
    }

    public Task<bool> ExecuteNonQueryAsync(QueryCommand queryCommand)
    {
        Commands.Add(queryCommand);
        return Task.FromResult(true);
    }
}

record Schema(IQueryCommandFactory Factory, IInsightsQuery Query, RoiInsightsQuery Roi)
{
    public static Schema Of(SchemaType type)
    {
        // These values surface in the generated SQL: Snowflake tables are qualified as DB.READ and
        // SQL Server ones as [read], which the metadata tests assert on.
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["Snowflake:read_db"] = "DB", ["Snowflake:schema"] = "READ", ["dataSqlServer:schema"] = "[read]"
        }).Build();
        // Any type other than Snowflake gets the SQL Server objects.
        if (type == SchemaType.Snowflake)
        {
            var query = new SnowflakeInsightsQuery(config);
            return new Schema(new SnowflakeQueryCommandFactory(), query, new SnowflakeRoiInsightsQuery(query));
        }
        var sql = new SqlInsightsQuery(config);
        return new Schema(new SqlServerQueryCommandFactory(), sql, new SqlRoiInsightsQuery(sql));
    }
}

// An accessor whose commands fail with the given exceptions, one an attempt, then succeed.
class FlakyAccessor : AbstractDataAccessor
{
    /// <summary>
    /// Exceptions still to be thrown, consumed one per created command; once the queue is empty,
    /// commands succeed.
    /// </summary>
    private readonly Queue<Exception> _failures;
    /// <summary>
    /// Counts created commands, which equals the number of execution attempts.
    /// </summary>
    public int Attempts;

    public FlakyAccessor(params Exception[] failures)
    {
        _failures = new Queue<Exception>(failures);
        // Set directly on the inherited field so the base class has a telemetry client that does
        // nothing.
        _telemetryClient = new NullTelemetry();
    }

    protected override string GetSchema() => "Test";
    protected override IDbConnection CreateDbConnection() => new OpenConnection();

    protected override DbCommand GetCommand(IDbConnection connection)
    {
        Attempts++;
        // Example: failures {OperationCanceledException} give a throwing command on attempt 1 and
        // a succeeding one on attempt 2.
        return new FlakyCommand(_failures.Count > 0 ? _failures.Dequeue() : null);
    }

    class FlakyCommand(Exception failure) : DbCommand
    {
        /// <summary>
        /// Taken from a SqlCommand so the collection accepts the SqlParameter objects that
        /// CreateDbParameter makes.
        /// </summary>
        private readonly DbParameterCollection _parameters = new SqlCommand().Parameters;
        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public override bool DesignTimeVisible { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        protected override DbParameterCollection DbParameterCollection => _parameters;
        /// <summary>
        /// Only non-query execution is modelled; scalar and reader calls throw
        /// NotSupportedException.
        /// </summary>
        public override int ExecuteNonQuery() => failure == null ? 1 : throw failure;
        public override object ExecuteScalar() => throw new NotSupportedException();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => throw new NotSupportedException();
        protected override DbParameter CreateDbParameter() => new SqlParameter();
        public override void Cancel() { }
        public override void Prepare() { }
    }

    class OpenConnection : DbConnection
    {
        public override string ConnectionString { get; set; }
        public override string Database => "";
        public override string DataSource => "";
        public override string ServerVersion => "";
        /// <summary>
        /// Always reports Open, and Open and Close do nothing, so no real database is needed;
        /// commands come from GetCommand, never from CreateDbCommand.
        /// </summary>
        public override ConnectionState State => ConnectionState.Open;
        public override void ChangeDatabase(string databaseName) { }
        public override void Close() { }
        public override void Open() { }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();
        protected override DbCommand CreateDbCommand() => throw new NotSupportedException();
    }
}
