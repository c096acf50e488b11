/*
 * Typed data for the user invite template. The Newtonsoft attributes bind camelCase request keys
 * such as "inviterName" to these properties when the SendGrid handler converts recipient data.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace InsightsPortal.Email.Models
{
    public class UserInviteTemplateData : IDynamicTemplateData
    {
        [JsonProperty("recipientName")] public string RecipientName { get; set; }
        [JsonProperty("inviterName")] public string InviterName { get; set; }
        [JsonProperty("inviterEmail")] public string InviterEmail { get; set; }
        [JsonProperty("accountName")] public string AccountName { get; set; }
        [JsonProperty("tenantName")] public string TenantName { get; set; }
        [JsonProperty("insightsHomePageLink")] public string InsightsHomePageLink { get; set; }
    }
}
