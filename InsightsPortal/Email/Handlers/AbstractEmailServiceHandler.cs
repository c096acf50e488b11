/*
 * Common entry point for email handlers. Handle parses the request's template type text into an
 * EmailTemplateType and passes the request to the subclass's SendEmail, returning its
 * ContentResult unchanged. Unparsable type text is traced and answered with a 400 result that
 * carries the message, so SendEmail never runs without a parsed type. Being a ControllerBase
 * marked NonController lets subclasses call Content() without being routed as controllers.
 */
using Common.Telemetry;
using InsightsPortal.Email.Constants;
using InsightsPortal.Email.Models;
using System.Threading.Tasks;

using static InsightsPortal.Email.Constants.EmailTemplateConstants;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.ApplicationInsights.DataContracts;

namespace InsightsPortal.Email.Handlers
{
    [NonController]
    public abstract class AbstractEmailServiceHandler : ControllerBase, IEmailServiceHandler
    {
        private readonly IInsightsTelemetryClient _telemetryClient;
        
        public abstract Task<ContentResult> SendEmail(InsightsSendEmailRequest sendEmailRequest, EmailTemplateType emailType);

        public AbstractEmailServiceHandler(IInsightsTelemetryClient telemetryClient)
        {
            _telemetryClient = telemetryClient;
        }

        public async Task<ContentResult> Handle(InsightsSendEmailRequest sendEmailRequest)
        {
            // Enum.TryParse matches names case-sensitively here, so "userInvite" fails and
            // "UserInvite" passes.
            if (!EmailTemplateType.TryParse(sendEmailRequest.TemplateType, out EmailTemplateType emailType))
            {
                var message = $"Failed with Unsupported EmailTemplateType: '{sendEmailRequest.TemplateType}'";
                _telemetryClient.TrackTrace($"[SendEmail] {message}.", SeverityLevel.Error);

                var errorResult = Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToSendEmail, message));
                errorResult.StatusCode = StatusCodes.Status400BadRequest;
                return errorResult;
            }

            return await SendEmail(sendEmailRequest, emailType);
        }
    }
}
