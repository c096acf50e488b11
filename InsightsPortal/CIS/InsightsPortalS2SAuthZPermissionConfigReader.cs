/*
 * Supplies a fixed service-to-service permission map in which one caller id is granted a single
 * GlobalService permission for Insights. The map is rebuilt on every call, frozen as an immutable
 * dictionary and returned as an already completed task.
 */
using Common.S2SAuthZ;
using System.Collections.Immutable;

namespace InsightsPortal.CIS;

public class InsightsPortalS2SAuthZPermissionConfigReader : IS2SAuthZPermissionConfigReader
{
    public Task<IReadOnlyDictionary<Guid, List<S2SAuthZPermissionConfig>>> ReadPermissionConfigAsync()
    {
        var builder = ImmutableDictionary.CreateBuilder<Guid, List<S2SAuthZPermissionConfig>>();
        var permission = new S2SAuthZPermissionConfig("Insights", PermissionType.GlobalService);
        builder.Add(new Guid("3343D3B8-34D1-49A4-9BEC-3CFE398483AB"), new List<S2SAuthZPermissionConfig> { permission });

        return Task.FromResult<IReadOnlyDictionary<Guid, List<S2SAuthZPermissionConfig>>>(builder.ToImmutable());
    }
}
