/*
 * Reads the eight identity settings from command-line name and value pairs and runs the identity
 * configuration task with them. Arguments are taken two at a time, with leading dashes stripped
 * from each name. A name that is missing throws KeyNotFoundException when the model is built, and
 * a repeated name throws from ToDictionary.
 */
using System;
using System.Threading.Tasks;
using UiPath.Insights.Setup.Actions.Tasks.Deferred;
using UiPath.Insights.Setup.Domain.Model.Identity;

namespace IdentityClientConfiguration
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            // Each value as "--Name value", e.g. --IdentityUrl http://localhost:5100
            var values = args.Chunk(2).ToDictionary(pair => pair[0].TrimStart('-'), pair => pair[1]);
            var task = new ConfigureIdentityTask();
            var arguments = new IdentityConfigModel
            {
                IdentityUrl = values["IdentityUrl"],
                InsightsBaseUrl = values["InsightsBaseUrl"],
                IdentityInstallationToken = values["IdentityInstallationToken"],
                OpenIdClientName = values["OpenIdClientName"],
                OpenIdClientId = values["OpenIdClientId"],
                S2SClientName = values["S2SClientName"],
                S2SClientId = values["S2SClientId"],
                S2SClientSecret = values["S2SClientSecret"]
            };
            await task.RunAsync(arguments);

        }
    }
}
