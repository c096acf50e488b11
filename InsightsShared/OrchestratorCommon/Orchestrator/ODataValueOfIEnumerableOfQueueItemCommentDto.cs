using Newtonsoft.Json;
using System.Collections.Generic;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class ODataValueOfIEnumerableOfQueueItemCommentDto 
    {
        [JsonProperty("value", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<QueueItemCommentDto> Value { get; set; }
    
    }

}
