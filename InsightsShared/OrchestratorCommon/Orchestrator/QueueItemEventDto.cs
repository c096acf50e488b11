using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class QueueItemEventDto 
    {
        [JsonProperty("QueueItemId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? QueueItemId { get; set; }
        
        [JsonProperty("Timestamp", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTimeOffset? Timestamp { get; set; }
        
        [JsonProperty("Action", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public QueueItemEventDtoAction? Action { get; set; }
        
        [JsonProperty("Data", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Data { get; set; }
        
        [JsonProperty("UserId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? UserId { get; set; }
        
        [JsonProperty("UserName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string UserName { get; set; }
        
        [JsonProperty("Status", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public QueueItemEventDtoStatus? Status { get; set; }
        
        [JsonProperty("ReviewStatus", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public QueueItemEventDtoReviewStatus? ReviewStatus { get; set; }
        
        [JsonProperty("ReviewerUserId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? ReviewerUserId { get; set; }
        
        [JsonProperty("ReviewerUserName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ReviewerUserName { get; set; }
        
        [JsonProperty("Id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
    
    }

}
