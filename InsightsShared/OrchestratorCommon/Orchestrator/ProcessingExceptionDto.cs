using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class ProcessingExceptionDto 
    {
        [JsonProperty("Reason", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Reason { get; set; }
        
        [JsonProperty("Details", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Details { get; set; }
        
        [JsonProperty("Type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProcessingExceptionDtoType? Type { get; set; }
        
        [JsonProperty("AssociatedImageFilePath", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string AssociatedImageFilePath { get; set; }
        
        [JsonProperty("CreationTime", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTimeOffset? CreationTime { get; set; }
    
    }

}
