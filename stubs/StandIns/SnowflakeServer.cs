// Stand-in for the Snowflake (shared/PLAN.md). Not part of the product.
namespace StandIns
{
    public static class SnowflakeServer
    {
        public static void Map(WebApplication app)
        {
        }
    }
}
