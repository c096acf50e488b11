/*
 * Declares a fetcher that returns the template text for an email template type and locale, along
 * with the template file path as an out value.
 */
using InsightsPortal.Email.Services;
using static InsightsPortal.Email.Constants.EmailTemplateConstants;

#nullable enable
namespace InsightsPortal.Email.Helpers
{
    public interface IEmailTemplateFetcher
    {
        string GetTemplate(EmailTemplateType type, string locale, out string templateFilePath);
    }
}
#nullable disable
