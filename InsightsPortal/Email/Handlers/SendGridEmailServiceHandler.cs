/*
 * Sends template emails through SendGrid, one message per recipient. SendEmail picks a SendGrid
 * template ID from configuration by type and locale. It converts each recipient's JSON into a
 * typed model, starts all sends at once and awaits them together. The result is 200 when all sends
 * finish. It is 400 when an InvalidOperationException surfaces, which the SendGrid service raises
 * for a non-202 reply, and 500 for any other exception.
 */
using Common.Telemetry;
using InsightsPortal.Email.Constants;
using InsightsPortal.Email.Models;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.ApplicationInsights.DataContracts;

using static InsightsPortal.Email.Constants.EmailTemplateConstants;

namespace InsightsPortal.Email.Handlers
{
    [NonController]
    public class SendGridEmailServiceHandler : AbstractEmailServiceHandler
    {
        /// <summary>
        /// Kept here as well because the base class field is private.
        /// </summary>
        private readonly IInsightsTelemetryClient _telemetryClient;
        private readonly IConfiguration _configuration;
        private readonly Services.ISendGridEmailService _emailService;


        public SendGridEmailServiceHandler(IInsightsTelemetryClient telemetryClient, IConfiguration configuration, Services.ISendGridEmailService emailService) : base(telemetryClient)
        {
            _telemetryClient = telemetryClient;
            _configuration = configuration;
            _emailService = emailService;
        }

        public override async Task<ContentResult> SendEmail(InsightsSendEmailRequest sendEmailRequest, EmailTemplateType emailType)
        {
            // Fallback template ID from the English key; for UserInvite the key is
            // "SendGrid:TemplateIds:UserInvite-en".
            var defaultLocalizedTemplateId = _configuration[$"SendGrid:TemplateIds:{emailType}-en"];
            // With locale "fr" the key becomes "UserInvite-fr"; when configuration has no such
            // entry, the English ID above is used instead.
            var localizedTemplateConfigKey = $"{emailType}-{sendEmailRequest.Locale}";

            var taskList = new List<Task>();
            try
            {
                foreach (var receiver in sendEmailRequest.Recipients)
                {
                    var sendGridEmail = new SendGridEmail
                    {
                        FromAddress = EmailTemplateConstants.InsightsEmailAddress,
                        FromName = sendEmailRequest.FromName,
                        Subject = sendEmailRequest.Subject,
                        ToAddress = receiver.ToAddress,
                        TemplateId = _configuration[$"SendGrid:TemplateIds:{localizedTemplateConfigKey}"] ?? defaultLocalizedTemplateId,
                        DynamicTemplateData = DynamicTemplateDataConvert(emailType, receiver.DynamicTemplateData),
                    };

                    // Sends are started without awaiting, so recipients are sent concurrently, and
                    // one failure does not stop the sends already started.
                    taskList.Add(_emailService.SendEmailAsync(sendGridEmail));
                }

                // WhenAll waits for every send; if any fail, await rethrows the first failed
                // task's exception, and that exception picks the catch below.
                await Task.WhenAll(taskList);

                var successResult = Content(InsightsResponseHandler.BuildClientSuccessResponse(true));
                successResult.StatusCode = StatusCodes.Status200OK;
                return successResult;
            }
            catch (InvalidOperationException e)
            {
                // Non-202 replies arrive as InvalidOperationException and give 400; the client
                // body holds no detail, only the trace does.
                var message = $"Failed with Invalid Operation: {e.Message}";
                _telemetryClient.TrackTrace($"[SendEmail] {message}", SeverityLevel.Error);

                var errorResult = Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToSendEmail));
                errorResult.StatusCode = StatusCodes.Status400BadRequest;
                return errorResult;
            }
            catch (Exception e)
            {
                var message = $"Failed with Exception: {e.Message}";
                _telemetryClient.TrackTrace($"[SendEmail] {message}", SeverityLevel.Error);

                var errorResult = Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToSendEmail));
                errorResult.StatusCode = StatusCodes.Status500InternalServerError;
                return errorResult;
            }
        }

        /// <summary>
        ///     Convert JObject to corresponding Object.
        /// </summary>
        /// <returns>Corresponding data model object.</returns>
        private IDynamicTemplateData DynamicTemplateDataConvert(EmailTemplateType type, Newtonsoft.Json.Linq.JObject jobj)
        {
            // Each template type maps to its own model so JSON keys bind to typed properties, e.g.
            // "recipientName" to RecipientName.
            switch (type)
            {
                case EmailTemplateType.UserInvite:
                    return jobj.ToObject<UserInviteTemplateData>();

                default:
                    return jobj.ToObject<IDynamicTemplateData>();
            }
        }
    }
}
