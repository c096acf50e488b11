/*
 * Send-email request body bound from camelCase JSON: the template type as text, subject, sender
 * display name, locale and the recipient list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace InsightsPortal.Email.Models
{
    public class InsightsSendEmailRequest
    {
        [JsonProperty("templateType")] public string TemplateType { get; set; }
        [JsonProperty("subject")] public string Subject { get; set; }
        [JsonProperty("fromName")] public string FromName { get; set; }
        [JsonProperty("locale")] public string Locale { get; set; }
        [JsonProperty("recipients")] public List<SendEmailReceiver> Recipients { get; set; }
    }
}
