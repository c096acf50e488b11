using Microsoft.Extensions.Configuration;
using Permission;

namespace InsightsProvisioning.Services
{
    /// <summary>
    /// The permission API is served by the Insights portal at Permission:url
    /// </summary>
    public class PermissionConfiguration : IPermissionConfiguration
    {
        private readonly IConfiguration _configuration;

        public PermissionConfiguration(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public string GetBaseUrl()
        {
            // Returns null when Permission:url is not configured. No default applies.
            return _configuration["Permission:url"];
        }
    }
}
