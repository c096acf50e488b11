using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class QueueItemCommentDto 
    {
        [JsonProperty("Text", Required = Required.DisallowNull)]
        [Required(AllowEmptyStrings = true)]
        [StringLength(512)]
        public string Text { get; set; }
        
        [JsonProperty("QueueItemId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? QueueItemId { get; set; }
        
        [JsonProperty("CreationTime", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [System.Obsolete]
        public System.DateTimeOffset? CreationTime { get; set; }
        
        [JsonProperty("UserId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? UserId { get; set; }
        
        [JsonProperty("UserName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string UserName { get; set; }
        
        [JsonProperty("Id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
    
    }

}
