// Stand-in for the identity server's Directory API (resolve a user, group membership) that the permission service
// and the portal call through the UiPath.IdentityServer.Client replacement (shared/PLAN.md). Not part of the product.
namespace StandIns
{
    public static class IdentityDirectoryApi
    {
        public static void Map(WebApplication app)
        {
        }
    }
}
