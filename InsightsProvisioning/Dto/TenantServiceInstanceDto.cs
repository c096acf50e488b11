/*
 * Describes one service instance of a tenant; the Key attribute marks TenantId as the field that
 * identifies the record.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace InsightsProvisioning.Dto;

public class TenantServiceInstanceDto
{
    [Key]
    public Guid TenantId { get; set; }

    public string? ServiceType { get; set; }

    /// <summary>
    /// Newtonsoft writes and reads Status by its enum name, not its number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public ServiceInstanceStatus Status { get; set; }

    public override string ToString() => $"(TenantId:{TenantId}, ServiceType:{ServiceType}, ServiceInstanceStatus:{Status})";
}
