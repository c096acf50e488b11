/*
 * Sends HTML emails over SMTP, built from local template files, in two phases. The template is
 * fetched once for the type and locale and filled per recipient by the assembler. The whole batch
 * then goes to the SMTP service in one call. Every body is built before any send, so a fetch or
 * fill failure sends nothing. A missing template gives 500, a missing placeholder value 400, and
 * anything else 500.
 */
using Common.Telemetry;
using InsightsPortal.Email.Helpers;
using InsightsPortal.Email.Models;
using InsightsPortal.Email.Services;
using Microsoft.ApplicationInsights.DataContracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using static InsightsPortal.Email.Constants.EmailTemplateConstants;

namespace InsightsPortal.Email.Handlers
{
    [NonController]
    public class SmtpEmailServiceHandler : AbstractEmailServiceHandler
    {
        private readonly IInsightsTelemetryClient _telemetryClient;
        private readonly ISmtpEmailService _emailService;
        private readonly IEmailTemplateFetcher _fetcher;
        private readonly IEmailContentAssembler _assembler;


        public SmtpEmailServiceHandler(IInsightsTelemetryClient telemetryClient, ISmtpEmailService emailService, IEmailTemplateFetcher fetcher, IEmailContentAssembler assembler) : base(telemetryClient)
        {
            _telemetryClient = telemetryClient;
            _emailService = emailService;
            _fetcher = fetcher;
            _assembler = assembler;
        }

        public override async Task<ContentResult> SendEmail(InsightsSendEmailRequest sendEmailRequest, EmailTemplateType emailType)
        {
            var messages = new List<SmtpEmail>();
            try
            {
                // The out path is the file actually read, after any fallback to English; the
                // assembler uses it only in its error messages.
                var template = _fetcher.GetTemplate(emailType, sendEmailRequest.Locale, out string templateFilePath);
                foreach (var receiver in sendEmailRequest.Recipients)
                {
                    // The body is filled from this recipient's DynamicTemplateData. No sender
                    // address is set here because the SMTP service takes it from its server
                    // config.
                    var smtpEmail = new SmtpEmail
                    {
                        Subject = sendEmailRequest.Subject,
                        FromName = sendEmailRequest.FromName,
                        ToAddress = receiver.ToAddress,
                        ToName = receiver.ToName,
                        Body = _assembler.Assemble(templateFilePath, template, receiver.DynamicTemplateData),
                        IsBodyHtml = true,
                    };

                    messages.Add(smtpEmail);
                }
            }
            catch (System.IO.FileNotFoundException e)
            {
                // The fetcher raises this when neither the localized nor the English template
                // exists, a server-side condition, hence 500.
                var message = $"Failed with Exception when fetch email template: {e.Message}";
                _telemetryClient.TrackTrace($"[SendEmail][Fetch] {message}", SeverityLevel.Error);

                var errorResult = Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToSendEmail));
                errorResult.StatusCode = StatusCodes.Status500InternalServerError;
                return errorResult;
            }
            catch (ArgumentNullException e)
            {
                // The assembler raises this when a placeholder has no value in the request data, a
                // request problem, hence 400.
                var message = $"Failed with Exception when assemble email content: {e.Message}";
                _telemetryClient.TrackTrace($"[SendEmail][Assemble] {message}", SeverityLevel.Error);

                var errorResult = Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToSendEmail));
                errorResult.StatusCode = StatusCodes.Status400BadRequest;
                return errorResult;
            }
            catch (Exception e)
            {
                // Other failures end here with 500, including a null Recipients list or a null
                // DynamicTemplateData with a template that has placeholders.
                var message = $"Failed with Unexpected Exception when fetch or assemble email content: {e.Message}";
                _telemetryClient.TrackTrace($"[SendEmail][Fetch/Assemble] {message}", SeverityLevel.Error);

                var errorResult = Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToSendEmail));
                errorResult.StatusCode = StatusCodes.Status500InternalServerError;
                return errorResult;
            }

            try
            {
                // SmtpEmailService wraps every failure in InvalidOperationException and sends in
                // order, so earlier messages may already be out when a later one fails.
                await _emailService.SendEmailsAsync(messages);

                var successResult = Content(InsightsResponseHandler.BuildClientSuccessResponse(true));
                successResult.StatusCode = StatusCodes.Status200OK;
                return successResult;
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
    }
}
