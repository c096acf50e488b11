/*
 * Builds a Snowflake connection string once from configuration plus a separately supplied
 * password, then hands out new unopened SnowflakeDbConnection objects that share it. Subclasses
 * change which configuration keys feed the string by overriding ConstructConnectString.
 */
using Microsoft.Extensions.Configuration;
using Snowflake.Data.Client;
using System.Data;

namespace Insights.Data.Snowflake.DataAccess
{
    public class SnowflakeDbConnectionProvider : IDbConnectionProvider
    {
        private readonly string connectionString;

        /// <summary>
        /// Calls the virtual ConstructConnectString during base construction. An override therefore
        /// runs before its own class's constructor body and may rely only on its parameters.
        /// </summary>
        public SnowflakeDbConnectionProvider(IConfiguration configuration, string password)
        {
            connectionString = ConstructConnectString(configuration, password);
        }

        public IDbConnection NewConnection()
        {
            return new SnowflakeDbConnection()
            {
                ConnectionString = connectionString
            };
        }

        public void ValidateConnection()
        {
            using IDbConnection conn = NewConnection();
            conn.Open();
            conn.Close();
        }

        protected virtual string ConstructConnectString(IConfiguration configuration, string password)
        {
            var account = configuration["Snowflake:account"];
            var host = configuration["Snowflake:host"];
            var role = configuration["Snowflake:role"];
            var warehouse = configuration["Snowflake:warehouse"];
            var user = configuration["Snowflake:user"];
            return $"scheme=https;ACCOUNT={account};HOST={host};port=443; " +
                $"ROLE={role};WAREHOUSE={warehouse}; USER={user}; PASSWORD={password};";
        }
    }
}
