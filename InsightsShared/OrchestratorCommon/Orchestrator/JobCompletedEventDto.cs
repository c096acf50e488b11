using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class JobCompletedEventDto 
    {
        [JsonProperty("Type", Required = Required.DisallowNull)]
        [Required(AllowEmptyStrings = true)]
        public string Type { get; set; }
        
        [JsonProperty("EventId", Required = Required.DisallowNull)]
        [Required(AllowEmptyStrings = true)]
        [StringLength(50)]
        public string EventId { get; set; }
        
        [JsonProperty("Timestamp", Required = Required.DisallowNull)]
        [Required(AllowEmptyStrings = true)]
        public System.DateTimeOffset Timestamp { get; set; }
        
        [JsonProperty("Job", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public WebhookSimpleJobDto Job { get; set; }
        
        /// <summary>
        /// Gets or sets the Tenant identifier.
        /// Only populated when tenant is disabled
        /// </summary>
        [JsonProperty("TenantId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? TenantId { get; set; }
        
        [JsonProperty("OrganizationUnitId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? OrganizationUnitId { get; set; }
        
        [JsonProperty("UserId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? UserId { get; set; }
    
    }

}
