/*
 * Delivers a batch of SMTP emails over one connection. Every message is converted to MIME first. A
 * fresh client from the supplier then connects and, when the config asks for it, is checked for
 * encryption. It authenticates, sends the messages one by one and disconnects. Any failure,
 * including parsing the TLS setting, is traced and rethrown as InvalidOperationException carrying
 * the full exception text.
 */
using Common.Telemetry;
using InsightsPortal.Email.Models;
using Microsoft.ApplicationInsights.DataContracts;
using MimeKit;
using MimeKit.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using System.Threading.Tasks;
using MailKit.Security;

namespace InsightsPortal.Email.Services
{
    public class SmtpEmailService : ISmtpEmailService
    {
        private readonly IInsightsTelemetryClient _telemetryClient;
        private readonly SmtpServerConfig _smtpServerConfig;
        private readonly Func<MailKit.Net.Smtp.SmtpClient> _clientSupplier;

        public SmtpEmailService(IInsightsTelemetryClient telemetryClient, SmtpServerConfig smtpServerConfig, Func<MailKit.Net.Smtp.SmtpClient> clientSupplier)
        {
            _telemetryClient = telemetryClient;
            _smtpServerConfig = smtpServerConfig;
            _clientSupplier = clientSupplier;
        }

        public async Task SendEmailsAsync(List<SmtpEmail> smtpEmails)
        {
            try
            {
                // Converting first means a bad message fails the batch before any connection
                // opens.
                var messages = smtpEmails.Select(email => TransferToMessage(email)).ToList();

                using (var smtpClient = _clientSupplier())
                {
                    if (!string.IsNullOrEmpty(_smtpServerConfig.TlsVersion))
                    {
                        // The parse ignores case, so "tls12" gives SslProtocols.Tls12; an unknown
                        // name throws, and the catch below wraps it.
                        smtpClient.SslProtocols = Enum.Parse<SslProtocols>(_smtpServerConfig.TlsVersion, true);
                    }
                    // Auto lets MailKit choose SSL or STARTTLS and may leave the link unencrypted,
                    // hence the check that follows.
                    await smtpClient.ConnectAsync(_smtpServerConfig.Host, _smtpServerConfig.Port, SecureSocketOptions.Auto);
                    // When SSL is enabled or a TLS version is named, an unencrypted link is
                    // refused before credentials are sent.
                    if ((_smtpServerConfig.EnableSsl || !string.IsNullOrEmpty(_smtpServerConfig.TlsVersion)) && !smtpClient.IsSecure)
                    {
                        throw new InvalidOperationException($"SMTP server {_smtpServerConfig.Host} offers no encryption");
                    }
                    await smtpClient.AuthenticateAsync(_smtpServerConfig.UserName, _smtpServerConfig.Password);

                    // Sent in order; if one fails, earlier ones are already handed to the server
                    // and the rest are skipped.
                    foreach ( var message in messages )
                    {
                        await smtpClient.SendAsync(message);
                    }
                    
                    await smtpClient.DisconnectAsync(true);
                }
            }
            catch(Exception e)
            {
                var exceptionMessage = $"SMTP failed to send emails, exception: {e}";
                _telemetryClient.TrackTrace(exceptionMessage, SeverityLevel.Error);
                // The original exception survives only as text in the message, not as
                // InnerException.
                throw new InvalidOperationException(exceptionMessage);
            }
        }

        private MimeMessage TransferToMessage(SmtpEmail smtpEmail) 
        {
            MimeMessage message = new MimeMessage();
            TextFormat textFormat = smtpEmail.IsBodyHtml ? TextFormat.Html : TextFormat.Plain;

            // The sender address comes from the server config; only the display name comes from
            // the email.
            message.From.Add(new MailboxAddress(smtpEmail.FromName, _smtpServerConfig.FromEmail));
            message.To.Add(new MailboxAddress(smtpEmail.ToName, smtpEmail.ToAddress));
            message.Subject = smtpEmail.Subject;
            message.Body = new TextPart(textFormat){ Text = smtpEmail.Body };

            return message;
        }
    }
}
