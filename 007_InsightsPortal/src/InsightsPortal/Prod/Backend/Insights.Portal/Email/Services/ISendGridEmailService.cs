using System.Threading.Tasks;
using InsightsPortal.Email.Models;

#nullable enable
namespace InsightsPortal.Email.Services
{
    public interface ISendGridEmailService
    {
        Task SendEmailAsync(SendGridEmail sendGridEmail);
    }
}
