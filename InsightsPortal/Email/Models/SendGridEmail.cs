/*
 * SendGrid message for one recipient, carrying a template ID and typed template data instead of a
 * body.
 */
namespace InsightsPortal.Email.Models
{
    public class SendGridEmail
    {
        public string FromAddress { get; set; }
        public string FromName { get; set; }
        public string Subject { get; set; }
        public string ToAddress { get; set; }
        public string TemplateId { get; set; }
        public IDynamicTemplateData DynamicTemplateData { get; set; }
    }
}
