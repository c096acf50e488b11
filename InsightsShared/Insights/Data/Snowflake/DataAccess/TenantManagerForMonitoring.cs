/*
 * Runs the inherited tenant-feature query against the database named by Snowflake:staging_database
 * instead of Snowflake:database.
 */
using Microsoft.Extensions.Configuration;

namespace Insights.Data.Snowflake.DataAccess
{
    public class TenantManagerForMonitoring : TenantManager
    {
        public TenantManagerForMonitoring(IConfiguration config, SnowflakeCommandManager snowflakeCommandManager)
            : base(config, snowflakeCommandManager)
        {

        }

        protected override string GetStagingDbName()
        {
            return config["Snowflake:staging_database"];
        }
    }
}
