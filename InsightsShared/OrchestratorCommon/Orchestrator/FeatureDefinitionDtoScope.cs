using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.1.3.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum FeatureDefinitionDtoScope
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Edition")]
        Edition = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Tenant")]
        Tenant = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"All")]
        All = 2,
    }
}
