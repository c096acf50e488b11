/*
 * Contract for sending a batch of SMTP messages, documented to fail with
 * InvalidOperationException.
 */
using InsightsPortal.Email.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace InsightsPortal.Email.Services
{
    public interface ISmtpEmailService
    {
        /// <exception cref="System.InvalidOperationException"></exception>
        Task SendEmailsAsync(List<SmtpEmail> smtpEmails);
    }
}
