// Stand-in for the OMS (organization service) (shared/PLAN.md). Not part of the product.
namespace StandIns
{
    public static class OmsServer
    {
        public static void Map(WebApplication app)
        {
        }
    }
}
