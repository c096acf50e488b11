/*
 * Records when a service instance was deleted and whether the delete is hard.
 */
namespace InsightsProvisioning.Dto;

public class TenantServiceInstanceDeleteDto
{
    public DateTimeOffset DeletionTime { get; set; }

    public bool IsHardDelete { get; set; }
}
