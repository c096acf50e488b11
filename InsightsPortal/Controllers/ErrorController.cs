/*
 * Acts as the error endpoint for unhandled exceptions. It reads the exception from the
 * exception-handler feature, takes the trace id from a default ProblemDetails, logs both, and
 * returns a 500 error body that quotes the trace id.
 */
using System.Net;
using Common.Telemetry;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Mvc;

namespace InsightsPortal.Controllers
{
    /// <summary>
    /// Captures any exceptions and logs it as a trace using custom telemetry
    /// </summary>
    [ApiController]
    [ApiExplorerSettings(IgnoreApi = true)]
    public class ErrorController : ControllerBase
    {
        private const string TRACE_ID_KEY = "traceId";

        private readonly IInsightsTelemetryClient telemetryClient;

        public ErrorController(IInsightsTelemetryClient telemetryClient)
        {
            this.telemetryClient = telemetryClient;
        }

        [Route("[controller]")]
        public string Error()
        {
            // The feature is null when this route is reached directly and not through the
            // exception handler, which is why the reads below use null-conditional access.
            var context = HttpContext.Features.Get<IExceptionHandlerPathFeature>();
            var problem = Problem();
            var problemDetails = (ProblemDetails) problem.Value;
            // Problem() builds a ProblemDetails whose extensions may hold a trace id; when it is
            // absent the message below ends with "- ", and with id "abc" it ends with "-
            // [TraceId]abc".
            var traceIdInProblemDetailObject = problemDetails.Extensions.ContainsKey(TRACE_ID_KEY) ? problemDetails.Extensions[TRACE_ID_KEY].ToString() : string.Empty;

            telemetryClient.TrackTrace($"TraceId: {traceIdInProblemDetailObject}, StackTrace: {context?.Error.StackTrace}", SeverityLevel.Information);
            telemetryClient.TrackException(context?.Error);
            
            Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            
            return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InternalServerError, "There was a problem processing your request- " + (!string.IsNullOrEmpty(traceIdInProblemDetailObject) ? "[TraceId]" + traceIdInProblemDetailObject : string.Empty));
        }
    }
}
