// Stand-in for the Orchestrator (shared/PLAN.md). Not part of the product.
namespace StandIns
{
    public static class OrchestratorServer
    {
        public static void Map(WebApplication app)
        {
        }
    }
}
