using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum FolderDtoPermissionModel
    {
        [System.Runtime.Serialization.EnumMember(Value = @"InheritFromTenant")]
        InheritFromTenant = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"FineGrained")]
        FineGrained = 1,
    }
}
