using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class ProcessSchedulesValidateProcessScheduleParameters 
    {
        [JsonProperty("processSchedule", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ProcessScheduleDto ProcessSchedule { get; set; }
    
    }

}
