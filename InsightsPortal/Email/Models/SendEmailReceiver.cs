/*
 * One recipient of a send request, with the free-form JSON that fills that recipient's template
 * placeholders.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace InsightsPortal.Email.Models
{
    public class SendEmailReceiver
    {
        [JsonProperty("userId")] public System.Guid UserId { get; set; }
        [JsonProperty("toAddress")] public string ToAddress { get; set; }
        [JsonProperty("toName")] public string ToName { get; set; }
        [JsonProperty("dynamicTemplateData")] public JObject DynamicTemplateData { get; set; }
    }
}
