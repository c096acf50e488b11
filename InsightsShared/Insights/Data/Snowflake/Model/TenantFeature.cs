/*
 * One row of the FEATURES table; TenantManager fills each property with lowercased column text.
 */
namespace Insights.Data.Snowflake.Model
{
    public class TenantFeature
    {
        public string TenantKey { get; set; }
        public string OrganizationId { get; set; }
        public string Status { get; set; }
        public string FeatureName { get; set; }
    }
}
