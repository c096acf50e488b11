/*
 * SMTP message for one recipient; the sender address comes from the server config, not from here.
 */
namespace InsightsPortal.Email.Models
{
    public class SmtpEmail
    {
        public string Subject { get; set; }
        public string FromName { get; set; }
        public string ToAddress { get; set; }
        public string ToName { get; set; }
        public string Body { get; set; }
        public bool IsBodyHtml { get; set; }
    }
}
