// Stand-in for the Azure Data Factory management API. Not part of the product: a pipeline run
// request (Pipelines_CreateRun, as Microsoft.Azure.Management.DataFactory 4.7.0's CreateRunAsync sends it) starts a
// run, kept in memory with its parameters, and answers its new run id.
using System.Collections.Concurrent;

namespace StandIns
{
    public static class DataFactoryServer
    {
        private static readonly ConcurrentDictionary<Guid, string> Runs = new();

        public static void Map(WebApplication app)
        {
            app.MapPost("/subscriptions/{subscriptionId}/resourceGroups/{resourceGroup}/providers/Microsoft.DataFactory/factories/{factory}/pipelines/{pipeline}/createRun",
                async (string factory, string pipeline, HttpRequest request) =>
                {
                    var runId = Guid.NewGuid();
                    Runs[runId] = $"{factory}/{pipeline}: {await new StreamReader(request.Body).ReadToEndAsync()}";
                    return Results.Ok(new { runId });
                });
        }
    }
}
