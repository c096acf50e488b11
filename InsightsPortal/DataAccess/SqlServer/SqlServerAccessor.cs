/*
 * Binds the shared accessor logic to SQL Server, using a connection string from configuration and
 * giving each command a configurable timeout.
 */
using Common.Telemetry;
using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;

namespace InsightsPortal.DataAccess.SqlServer;

/// <summary>
/// Class that gives handle to manage SQL Server database read, write etc.
/// </summary>
public class SqlServerAccessor : AbstractDataAccessor
{
    /// <summary>
    /// Defaults to 60 seconds and keeps that value when the configured setting is missing or not an
    /// integer.
    /// </summary>
    private readonly int _queryTimeoutSeconds = 60;

    public SqlServerAccessor(IConfiguration configuration, IInsightsTelemetryClient telemetryClient)
    {
        _telemetryClient = telemetryClient;
        _connectionString = configuration["dataSqlServer:connectionString"];

        if (int.TryParse(configuration["dataSqlServer:queryTimeoutSeconds"], out var queryTimeoutSeconds))
        {
            _queryTimeoutSeconds = queryTimeoutSeconds;
        }
    }
    protected override string GetSchema() => SchemaType.SqlServer.ToString();

    protected override DbCommand GetCommand(IDbConnection connection)
    {
        var command = (SqlCommand)connection.CreateCommand();
        // This is set on each attempt's new command; the base class's 30-second cancellation token
        // also applies to the same attempt.
        command.CommandTimeout = this._queryTimeoutSeconds;
        return command;
    }

    protected override IDbConnection CreateDbConnection() => new SqlConnection(_connectionString);
}
