/*
 * Connection provider for the same Snowflake account and host as its base, but it reads role,
 * warehouse and user from the staging_* configuration keys.
 */
using Microsoft.Extensions.Configuration;

namespace Insights.Data.Snowflake.DataAccess
{
    public class SnowflakeDbConnectionProviderForMonitoring : SnowflakeDbConnectionProvider
    {
        public SnowflakeDbConnectionProviderForMonitoring(IConfiguration configuration, string password)
            : base(configuration, password)
        {

        }

        /// <summary>
        /// Uses the same string layout as the base, and only the three keys differ. A change to the
        /// account or host setting therefore applies to both providers.
        /// </summary>
        protected override string ConstructConnectString(IConfiguration configuration, string password)
        {
            var account = configuration["Snowflake:account"];
            var host = configuration["Snowflake:host"];
            var role = configuration["Snowflake:staging_role"];
            var warehouse = configuration["Snowflake:staging_warehouse"];
            var user = configuration["Snowflake:staging_username"];
            return $"scheme=https;ACCOUNT={account};HOST={host};port=443; " +
                $"ROLE={role};WAREHOUSE={warehouse}; USER={user}; PASSWORD={password};";
        }
    }
}
