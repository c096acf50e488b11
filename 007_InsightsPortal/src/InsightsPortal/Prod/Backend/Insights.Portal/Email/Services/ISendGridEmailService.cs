using System.Threading.Tasks;
using InsightsPortal.Email.Models;

namespace InsightsPortal.Email.Services
{
    public interface ISendGridEmailService
    {
        Task SendEmailAsync(SendGridEmail sendGridEmail);
    }
}
