/*
 * Source of new connections that SnowflakeCommandManager opens, uses and disposes per call.
 */
using System.Data;

namespace Insights.Data.Snowflake.DataAccess
{
    public interface IDbConnectionProvider
    {
        public IDbConnection NewConnection();
    }
}
