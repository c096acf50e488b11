using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace InsightsPortal.DTO
{
    /// <summary>
    /// Contains DTO models for Tenant Setup related responses.
    /// </summary>
    public class TenantSetupDto
    {
        /// <summary>
        /// Serialized as "tenantStatus" using the enum member name instead of its numeric value.
        /// </summary>
        [JsonProperty("tenantStatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public global::Provisioning.ServiceInstanceStatus Status { get; set; }
    }
}
