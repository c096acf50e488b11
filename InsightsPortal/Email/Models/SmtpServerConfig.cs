/*
 * SMTP connection settings for SmtpEmailService; a non-empty TlsVersion names an SslProtocols
 * value and also makes encryption required.
 */
namespace InsightsPortal.Email.Models
{
    public class SmtpServerConfig
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string FromEmail { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string TlsVersion { get; set; }
        public bool EnableSsl { get; set; }
        public int Timeout { get; set; }
    }
}
