/*
 * Declares an async handler that turns an InsightsSendEmailRequest into an MVC ContentResult.
 */
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using InsightsPortal.Email.Models;

#nullable enable
namespace InsightsPortal.Email.Handlers
{
    public interface IEmailServiceHandler
    {
        Task<ContentResult> Handle(InsightsSendEmailRequest sendEmailRequest);
    }
}
