/*
 * Carries a status change and when it happened; in JSON, Status travels as the enum's name rather
 * than its number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace InsightsProvisioning.Dto;

public class TenantServiceInstanceUpdateDto
{
    public DateTimeOffset UpdatedTime { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public ServiceInstanceStatus Status { get; set; }
}
