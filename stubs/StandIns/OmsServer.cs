// Stand-in for the OMS (organization service). Not part of the product: it keeps in memory the
// status of each service of each tenant, set with PATCH and read back, as 006's HttpOmsClient calls them. A tenant is
// known once a status was set for it; a service set to "Deleted" is taken off the tenant.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace StandIns
{
    public static class OmsServer
    {
        private const string TenantRoute = "/{accountId}/organization_/api/organization/{organizationId}/tenants/{tenantId}/services";

        private static readonly ConcurrentDictionary<(Guid, Guid), ConcurrentDictionary<string, string>> Services = new();

        public static void Map(WebApplication app)
        {
            app.MapGet(TenantRoute, (Guid organizationId, Guid tenantId) =>
                Services.TryGetValue((organizationId, tenantId), out var services)
                    ? Results.Ok(services.Select(s => new { serviceType = s.Key, status = s.Value }))
                    : Results.NotFound());

            app.MapPatch(TenantRoute + "/{serviceType}", (Guid organizationId, Guid tenantId, string serviceType, JsonObject body) =>
            {
                var services = Services.GetOrAdd((organizationId, tenantId), _ => new(StringComparer.OrdinalIgnoreCase));
                var status = (string)body["status"];
                if (string.Equals(status, "Deleted", StringComparison.OrdinalIgnoreCase))
                {
                    services.TryRemove(serviceType, out _);
                }
                else if (status != null)
                {
                    services[serviceType] = status;
                }
                return Results.Ok(new JsonObject());
            });
        }
    }
}
