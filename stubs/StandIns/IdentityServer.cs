// Stand-in for the identity server (Cis:url): OIDC discovery, signing keys, tokens and the Directory calls (shared/PLAN.md). Not part of the product.
namespace StandIns
{
    public static class IdentityServer
    {
        public static void Map(WebApplication app)
        {
            IdentityClientsApi.Map(app);
            IdentityDirectoryApi.Map(app);
        }
    }
}
