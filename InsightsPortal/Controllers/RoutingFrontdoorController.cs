using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.FeatureManagement.Mvc;
using Common;

namespace InsightsPortal.Controllers
{
    /// <summary>
    /// When the RoutingFrontdoorRedirect flag is off, this route is not served at all.
    /// </summary>
    [FeatureGate(FeatureGate.RoutingFrontdoorRedirect)]
    public class RoutingFrontdoorController : Controller
    {
        private IConfiguration _configuration;

        public RoutingFrontdoorController(IConfiguration configuration)
        {
            _configuration = configuration;
        }
        /// <summary>
        /// This is a redirect action for routing-frontdoor request. When invoking this method, we redirect
        /// the routing-frontdoor URL to organization tenant home URL.
        /// </summary>
        /// <param name="organizationName">Organization name</param>
        /// <param name="tenantName">Tenant name</param>
        /// <returns>Redirect URl</returns>
        [HttpGet("{organizationName}/{tenantName}/routing-frontdoor")]
        public IActionResult Index([FromRoute] string organizationName, [FromRoute] string tenantName)
        {
            // A permanent (301) redirect may be cached by browsers, so changing
            // CloudPlatform:base_url may not reach clients that already followed it.
            return RedirectPermanent($"{_configuration["CloudPlatform:base_url"]}/{organizationName}/{tenantName}/insights_/home");
        }
    }
}
