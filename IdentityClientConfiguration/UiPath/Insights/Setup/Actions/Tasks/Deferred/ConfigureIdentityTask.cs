/*
 * Registers the Insights API resource, then the OpenID client, then the service-to-service client,
 * all against one identity service built from the given settings. The steps run in order, and the
 * first failure stops the rest and propagates. Success returns 0.
 */
using System.Threading.Tasks;
using UiPath.Insights.Setup.Domain.Model.Identity;
using UiPath.Insights.Setup.ServiceAccess.Service;

namespace UiPath.Insights.Setup.Actions.Tasks.Deferred
{
    public class ConfigureIdentityTask
    {
        public async Task<int> RunAsync(IdentityConfigModel identityConfigModel)
        {
            var identityService = new IdentityService(identityConfigModel);

            try
            {
                await identityService.RegisterApiResourceAsync();
                await identityService.RegisterOpenIdClientAsync();
                await identityService.RegisterS2SClientAsync();
                return 0;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
    }
}
