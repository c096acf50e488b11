using System.Threading.Tasks;
using InsightsPortal.Email.Models;
using System.Collections.Generic;

namespace InsightsPortal.Email.Services
{
    public interface ISmtpEmailService
    {
        Task SendEmailsAsync(List<SmtpEmail> smtpEmails);
    }
}
