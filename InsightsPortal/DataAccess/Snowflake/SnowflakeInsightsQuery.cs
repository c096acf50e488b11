/*
 * Supplies the Snowflake dialect for query building: a database-qualified schema name, "?"
 * placeholders, and SYSDATE() as the current-date function.
 */
using System.Data;
using Microsoft.Extensions.Configuration;

namespace InsightsPortal.DataAccess.Snowflake;

/// <summary>
/// Class that represents Insights query of Snowflake database
/// </summary>
public class SnowflakeInsightsQuery : IInsightsQuery
{
    private readonly IConfiguration _configuration;

    public SnowflakeInsightsQuery(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public SchemaType GetDatabaseType() => SchemaType.Snowflake;

    /// <summary>
    /// Joins the two configured names with a dot, so a read_db of "DB" and a schema of "S" give
    /// "DB.S".
    /// </summary>
    public string GetSchema() => _configuration["Snowflake:read_db"] + '.' + _configuration["Snowflake:schema"];

    /// <summary>
    /// The index is ignored and every placeholder is the same "?", so arguments are told apart only
    /// by the order of the parameters.
    /// </summary>
    public string FormatArgument(int argumentIndex) => "?";

    public string GetUtcDateFunction() => "SYSDATE()";
}
