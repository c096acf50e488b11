// Stand-in for the identity server's client registration API (api/ApiResource, api/Client) that the 010 tool calls
// (shared/PLAN.md). Not part of the product.
namespace StandIns
{
    public static class IdentityClientsApi
    {
        public static void Map(WebApplication app)
        {
        }
    }
}
