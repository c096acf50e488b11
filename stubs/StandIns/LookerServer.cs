// Stand-in for the Looker API (shared/PLAN.md). Not part of the product.
namespace StandIns
{
    public static class LookerServer
    {
        public static void Map(WebApplication app)
        {
        }
    }
}
