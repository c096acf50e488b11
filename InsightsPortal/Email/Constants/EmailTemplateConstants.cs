/*
 * Shared values for the email code: the template type enum, sender and port defaults, and the path
 * pieces and placeholder regex used by the template fetcher and assembler.
 */
namespace InsightsPortal.Email.Constants
{
    public class EmailTemplateConstants
    {
        public enum EmailTemplateType { UserInvite };

        public const string InsightsEmailAddress = "InsightsCloud@mail.example";
        public const int DefaultSmtpPortNumber = 587;
        
        public const string EmailTemplatesDefaultLocal = "en";
        public const string EmailTemplatesDirectoryPath = "ClientApp/build/static/EmailTemplates";
        public const string EmailTemplatesFilePrefix = "translation";
        public const string EmailTemplatesRegexPattern = @"{{(.*?)}}";   
    }
}
