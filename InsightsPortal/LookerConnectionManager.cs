using System.Threading.Tasks;
using Common.Telemetry;
using LookerCommon;
using Microsoft.Extensions.Configuration;

namespace InsightsPortal
{
    /// <summary>
    /// On-premises start: the portal waits for its Looker
    /// </summary>
    public static class LookerConnectionManager
    {
        /// <summary>
        /// Opens the admin API session and reads its user; throws LookerRequestException when Looker cannot be used
        /// </summary>
        public static async Task InitializeAsync(IConfiguration configuration, IPortalLookerClient client, IInsightsTelemetryClient telemetryClient)
        {
            var response = await client.GetAsync<User>(ApiEndpoints.Me, throwOnFailure: true,
                throwOnFailureReason: "Unable to connect to Looker at " + configuration["Looker:base_url"]);
            // Reached only when the call succeeded, since throwOnFailure turns a failed request
            // into an exception; the logged Id shows which API user the session uses.
            telemetryClient.TrackTrace($"Connected to Looker as API user {response.Result.Id}");
        }
    }
}
