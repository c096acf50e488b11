// Stand-in for the Azure Data Factory (shared/PLAN.md). Not part of the product.
namespace StandIns
{
    public static class DataFactoryServer
    {
        public static void Map(WebApplication app)
        {
        }
    }
}
