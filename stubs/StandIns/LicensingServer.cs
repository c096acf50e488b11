// Stand-in for the licence service (Licensing:url); it always refuses (shared/PLAN.md). Not part of the product.
namespace StandIns
{
    public static class LicensingServer
    {
        public static void Map(WebApplication app)
        {
        }
    }
}
