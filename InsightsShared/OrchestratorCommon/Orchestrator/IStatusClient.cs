using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IStatusClient
    {
        /// <summary>
        /// Gets the Orchestrator health check status. Read more about [getting Orchestrator status](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Status_Get)
        /// </summary>
        /// <return>Orchestrator health check status. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task GetAsync(System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Checks if host address is available. Read more about [getting host address availability](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Status_VerifyHostAvailibility)
        /// </summary>
        /// <return>Host address is valid. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<HostAvailabilityDto> VerifyHostAvailibilityAsync(System.Uri url = null, System.Threading.CancellationToken cancellationToken = default);
    }

}
