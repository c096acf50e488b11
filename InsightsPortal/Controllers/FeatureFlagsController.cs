/*
 * Returns every direct child of the FeatureFlags configuration section as a map of keys to string
 * values, wrapped in the standard success response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using IConfiguration = Microsoft.Extensions.Configuration.IConfiguration;

namespace InsightsPortal.Controllers
{
    /// <summary>
    /// Returns the feature flags from the configuration
    /// </summary>
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class FeatureFlagsController : Controller
    {
        private readonly IConfiguration _configuration;

        public FeatureFlagsController(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        [HttpGet]
        [ApiExplorerSettings(GroupName = "Portal")]
        public ActionResult<string> Get()
        {
            var featureFlagsDict = new Dictionary<string, string>();
            // Only immediate children are read. A flag with nested children has a null Value, and
            // values stay strings such as "true", so clients must parse them. A missing section
            // gives an empty map.
            foreach (var featureFlagSection in _configuration.GetSection("FeatureFlags").GetChildren())
            {
                featureFlagsDict.Add(featureFlagSection.Key, featureFlagSection.Value);
            }
            return Ok(InsightsResponseHandler.BuildClientSuccessResponse(featureFlagsDict));
        }
    }
}
