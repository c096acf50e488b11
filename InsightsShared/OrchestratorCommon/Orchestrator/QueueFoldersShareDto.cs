using Newtonsoft.Json;
using System.Collections.Generic;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class QueueFoldersShareDto 
    {
        [JsonProperty("QueueIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<long> QueueIds { get; set; }
        
        [JsonProperty("ToAddFolderIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<long> ToAddFolderIds { get; set; }
        
        [JsonProperty("ToRemoveFolderIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<long> ToRemoveFolderIds { get; set; }
    
    }

}
