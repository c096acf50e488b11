using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
[System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
public interface ILibrariesClient
{
    /// <summary>
    /// Get libraries.
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<ODataValueOfIEnumerableOfLibraryDto> GetAsync(string searchTerm = null, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

    /// <summary>
    /// Delete library.
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task DeleteByIdAsync(string key, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

    /// <summary>
    /// Download library package.
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<FileResponse> DownloadPackageByKeyAsync(string key, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

    /// <summary>
    /// Get Library versions.
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<ODataValueOfIEnumerableOfLibraryDto> GetVersionsByPackageidAsync(string packageId, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

    /// <summary>
    /// Upload library(s).
    /// </summary>
    /// <returns>Success</returns>
    /// <exception cref="ODataException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<ODataValueOfIEnumerableOfBulkItemDtoOfString> UploadPackageAsync(FileParameter file, string expand = null, string filter = null, string select = null, string orderby = null, bool? count = null, FileParameter file1 = null, FileParameter file2 = null, FileParameter file3 = null, FileParameter file4 = null, FileParameter file5 = null, FileParameter file6 = null, FileParameter file7 = null, FileParameter file8 = null, FileParameter file9 = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
}
}
