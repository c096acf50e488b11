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
            var task = new ConfigureIdentityTask();
            var arguments = new IdentityConfigModel
            {
                IdentityUrl = "FILL IN",
                InsightsBaseUrl = "FILL IN",
                IdentityInstallationToken = "FILL IN",
                OpenIdClientName = "FILL IN",
                OpenIdClientId = "FILL IN",
                S2SClientName = "FILL IN",
                S2SClientId = "FILL IN"
            };
            await task.RunAsync(arguments);

        }
    }
}
