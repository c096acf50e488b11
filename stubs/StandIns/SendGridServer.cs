// Stand-in for the SendGrid mail service (shared/PLAN.md). Not part of the product.
namespace StandIns
{
    public static class SendGridServer
    {
        public static void Map(WebApplication app)
        {
        }
    }
}
