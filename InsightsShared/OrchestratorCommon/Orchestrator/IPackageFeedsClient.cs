using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
[System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
public interface IPackageFeedsClient
{
    /// <summary>
    /// Gets the Guid of the feed associated with a given folder (or the default feed, if the folder is null).
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<System.Guid> GetFolderFeedAsync(long? folderId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
}
}
