using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum FolderDtoFeedType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Undefined")]
        Undefined = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Processes")]
        Processes = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Libraries")]
        Libraries = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"PersonalWorkspace")]
        PersonalWorkspace = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"FolderHierarchy")]
        FolderHierarchy = 4,
    }
}
