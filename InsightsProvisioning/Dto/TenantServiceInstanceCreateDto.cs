/*
 * Holds the data to create a tenant's service instance, including its creation time and optional
 * string-keyed properties.
 */
namespace InsightsProvisioning.Dto;

public class TenantServiceInstanceCreateDto
{
    public Guid TenantId { get; set; }

    public Guid OrganizationId { get; set; }

    public string? ServiceType { get; set; }

    public DateTimeOffset CreationTime { get; set; }

    public IDictionary<string, string>? Properties { get; set; }
}
