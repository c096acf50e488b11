/*
 * Binds the shared accessor logic to Snowflake: the constructor assembles a connection string from
 * configuration, each execute call gets a new Snowflake connection, and commands are created from
 * that connection.
 */
using Common.Telemetry;
using System.Data;
using System.Data.Common;
using Microsoft.Extensions.Configuration;

namespace InsightsPortal.DataAccess.Snowflake;

/// <summary>
/// Class that represents Snowflake database query accessor
/// </summary>
public class SnowflakeAccessor : AbstractDataAccessor
{
    public SnowflakeAccessor(IConfiguration configuration, IInsightsTelemetryClient telemetryClient)
    {
        _telemetryClient = telemetryClient;

        // A missing key yields null, which interpolates as an empty value in the connection
        // string.
        string account   = configuration["Snowflake:account"];
        string host      = configuration["Snowflake:host"];
        string role      = configuration["Snowflake:role"];
        string warehouse = configuration["Snowflake:warehouse"];
        string user      = configuration["Snowflake:user"];
        string password  = configuration["Snowflake:password"];

        // Scheme and port are fixed to HTTPS on 443; only the six configured values vary.
        _connectionString = $"SCHEME=https;port=443;" +
                            $"ACCOUNT={account};" +
                            $"HOST={host};" +
                            $"ROLE={role};" +
                            $"WAREHOUSE={warehouse};" +
                            $"USER={user};" +
                            $"PASSWORD={password};";
    }

    protected override string GetSchema() => SchemaType.Snowflake.ToString();

    /// <summary>
    /// The cast holds because CreateDbConnection builds only Snowflake connections; no command
    /// timeout is set here, unlike the SQL Server accessor.
    /// </summary>
    protected override DbCommand GetCommand(IDbConnection connection)
        => (global::Snowflake.Data.Client.SnowflakeDbCommand)connection.CreateCommand();

    protected override IDbConnection CreateDbConnection() => new global::Snowflake.Data.Client.SnowflakeDbConnection() { ConnectionString = _connectionString };
}
