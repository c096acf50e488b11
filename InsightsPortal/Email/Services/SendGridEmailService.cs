/*
 * Turns one SendGridEmail into a SendGrid message with sender, subject, one recipient, template ID
 * and template data, and sends it through the injected client. Any status other than 202 Accepted
 * is traced with the response body and raised as InvalidOperationException. The SendGrid handler
 * maps that exception to 400.
 */
using Common.Telemetry;
using InsightsPortal.Email.Models;
using Microsoft.ApplicationInsights.DataContracts;
using SendGrid;
using SendGrid.Helpers.Mail;
using System;
using System.Net;
using System.Threading.Tasks;

namespace InsightsPortal.Email.Services
{
    public class SendGridEmailService : ISendGridEmailService
    {
        private readonly ISendGridClient _sendGridClient;
        private readonly IInsightsTelemetryClient _telemetryClient;

        public SendGridEmailService(ISendGridClient sendGridClient, IInsightsTelemetryClient telemetryClient)
        {
            _sendGridClient = sendGridClient;
            _telemetryClient = telemetryClient;
        }

        public async Task SendEmailAsync(SendGridEmail sendGridEmail)
        {
            var sendGridMessage = new SendGridMessage();
            sendGridMessage.SetFrom(sendGridEmail.FromAddress, sendGridEmail.FromName);
            sendGridMessage.SetSubject(sendGridEmail.Subject);
            sendGridMessage.AddTo(sendGridEmail.ToAddress);
            sendGridMessage.SetTemplateId(sendGridEmail.TemplateId);
            sendGridMessage.SetTemplateData(sendGridEmail.DynamicTemplateData);

            var response = await _sendGridClient.SendEmailAsync(sendGridMessage);
            // Only 202 counts as success, so a 200 reply also throws.
            if (response.StatusCode != HttpStatusCode.Accepted)
            {
                var message = $"SendGrid failed to send email to {sendGridEmail.ToAddress} with Response Code {response.StatusCode}, body: {response.Body.ReadAsStringAsync().Result}";
                _telemetryClient.TrackTrace(message, SeverityLevel.Error);
                throw new InvalidOperationException(message);
            }
        }
    }
}
