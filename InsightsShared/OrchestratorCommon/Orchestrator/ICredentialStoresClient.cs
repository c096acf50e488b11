using System.Threading;
using System.Threading.Tasks;

namespace OrchestratorCommon.Orchestrator {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface ICredentialStoresClient
    {

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfCredentialStoreDto> GetAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<CredentialStoreDto> PostAsync(CredentialStoreDto body = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<CredentialStoreDto> GetByIdAsync(long key, string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task PutByIdAsync(long key, CredentialStoreDto body = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteByIdAsync(long key, bool? forceDelete = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task SetDefaultStoreForResourceTypeByIdAsync(long key, CredentialStoresSetDefaultStoreForResourceTypeParameters body = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfString> GetAvailableCredentialStoreTypesAsync(string expand = null, string filter = null, string select = null, string orderby = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfInt64> GetDefaultStoreForResourceTypeByResourcetypeAsync(ResourceType resourceType, string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfCredentialStoreResourceDto> GetResourcesForCredentialStoreTypesByKeyAndResourcetypeAsync(long key, ResourceType2 resourceType, string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }
}
