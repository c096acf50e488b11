/*
 * Stands in when no email server is configured: it sends nothing, logs an information trace and
 * returns a 200 success result whatever the request holds. Callers therefore get the same success
 * body as a real send.
 */
using Common.Telemetry;
using InsightsPortal.Email.Models;
using Microsoft.Extensions.Configuration;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.ApplicationInsights.DataContracts;

namespace InsightsPortal.Email.Handlers
{
    [NonController]
    public class NoEmailServerHandler : ControllerBase, IEmailServiceHandler
    {
        private readonly IInsightsTelemetryClient _telemetryClient;

        public NoEmailServerHandler(IInsightsTelemetryClient telemetryClient)
        {
            _telemetryClient = telemetryClient;
        }

        public Task<ContentResult> Handle(InsightsSendEmailRequest sendEmailRequest)
        {
            _telemetryClient.TrackTrace($"[SendEmail] No email server.", SeverityLevel.Information);

            var successResult = Content(InsightsResponseHandler.BuildClientSuccessResponse(true));
            successResult.StatusCode = StatusCodes.Status200OK;

            // Returns a completed task because nothing here is awaited.
            return Task.FromResult(successResult);
        }

    }
}
