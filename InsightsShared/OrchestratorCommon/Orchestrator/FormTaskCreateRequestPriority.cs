using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum FormTaskCreateRequestPriority
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Low")]
        Low = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Medium")]
        Medium = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"High")]
        High = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Critical")]
        Critical = 3,
    }
}
