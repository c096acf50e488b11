/*
 * Supplies the SQL Server dialect for query building: the schema name taken directly from
 * configuration, "@"-prefixed indexed placeholders, and GETUTCDATE() for the current UTC time.
 */
using System.Data;
using Microsoft.Extensions.Configuration;

namespace InsightsPortal.DataAccess.SqlServer
{
    /// <summary>
    /// Class that represents Insights query of SqlServer database
    /// </summary>
    public class SqlInsightsQuery : IInsightsQuery
    {
        private readonly IConfiguration _configuration;

        public SqlInsightsQuery(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public SchemaType GetDatabaseType() => SchemaType.SqlServer;

        public string GetSchema() => _configuration["dataSqlServer:schema"];

        public string FormatArgument(int argumentIndex) => $"@{argumentIndex}";

        public string GetUtcDateFunction() => "GETUTCDATE()";
    }
}
