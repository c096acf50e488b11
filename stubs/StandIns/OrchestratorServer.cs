// Stand-in for the Orchestrator. Not part of the product.
// Tenants, their settings (time zone, language), feature values, roles and users are seeded from "Orchestrator:Tenants" in
// appsettings.json and kept in memory; every tenant's host licence is unlicensed. Calls need a Bearer token from the
// identity stand-in. The routes answer both at the host (CloudPlatform:base_url) and under
// "{organization}/{tenant}/orchestrator_" (the cloud route that OrchestratorClient.GetCrpaOrchestratorUrl builds).
using System.Text.Json;
using System.Text.RegularExpressions;

namespace StandIns
{
    public static class OrchestratorServer
    {
        public class Tenant
        {
            public int Id { get; set; }
            public string Key { get; set; }
            public string Name { get; set; }
            public Dictionary<string, string> Settings { get; set; } = new();
            public Dictionary<string, string> Features { get; set; } = new();
            public List<string> Roles { get; set; } = new();
            public List<User> Users { get; set; } = new();
        }

        /// <summary>A user of a tenant; Key is its id at the identity server, RolesList the names of its roles.</summary>
        public class User
        {
            public string Key { get; set; }
            public string UserName { get; set; }
            public string FullName { get; set; }
            public string EmailAddress { get; set; }
            public string Type { get; set; } = "User";
            public List<string> RolesList { get; set; } = new();
        }

        public record FeatureSettingsGetBulk(List<int> TenantIds);

        public static List<Tenant> Tenants { get; private set; } = new();

        // The Orchestrator writes its DTOs in PascalCase.
        private static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = null };

        public static void Map(WebApplication app)
        {
            Tenants = app.Configuration.GetSection("Orchestrator:Tenants").Get<List<Tenant>>() ?? new();

            foreach (var prefix in new[] { "", "/{organization}/{tenantName}/orchestrator_" })
            {
                var routes = app.MapGroup(prefix).AddEndpointFilter(async (context, next) =>
                    IdentityServer.IsValidBearer(context.HttpContext.Request.Headers.Authorization)
                        ? await next(context)
                        : Results.StatusCode(StatusCodes.Status401Unauthorized));

                routes.MapGet("/odata/Tenants", (HttpRequest request) => GetTenants(request.Query["$filter"], request.Query["$select"]));

                routes.MapGet("/odata/Settings('{key}')", (HttpContext context, string key) =>
                {
                    var tenant = CurrentTenant(context);
                    return tenant == null ? Results.NotFound()
                        : tenant.Settings.TryGetValue(key, out var value) ? Results.Json(new Dictionary<string, object> { ["@odata.context"] = "$metadata#Edm.String", ["value"] = value }, Json)
                        : Results.NotFound();
                });

                routes.MapGet("/odata/Roles", (HttpContext context) => CurrentTenant(context) is { } tenant
                    ? Results.Json(new Dictionary<string, object> { ["@odata.context"] = "$metadata#Roles", ["value"] = tenant.Roles.Select((name, i) => new { Id = i + 1, Name = name }) }, Json)
                    : Results.NotFound());

                routes.MapGet("/odata/Users", (HttpContext context) => CurrentTenant(context) is { } tenant
                    ? Results.Json(new Dictionary<string, object> { ["@odata.context"] = "$metadata#Users", ["value"] = tenant.Users }, Json)
                    : Results.NotFound());

                routes.MapGet("/odata/HostLicenses/UiPath.Server.Configuration.OData.GetTenantLicense(tenantId={tenantId:int})", (int tenantId) =>
                    Tenants.Any(t => t.Id == tenantId)
                        ? Results.Json(new { HostLicenseId = (long?)null, LicensedFeatures = Array.Empty<string>(), Allowed = new Dictionary<string, long>(), Used = new Dictionary<string, long>(), IsRegistered = false, IsExpired = false }, Json)
                        : Results.NotFound());

                routes.MapPost("/api/Features/GetFeatureValuesPerTenantBulk", (FeatureSettingsGetBulk body) =>
                    Results.Json(new
                    {
                        value = Tenants.Where(t => body.TenantIds?.Contains(t.Id) == true).Select(t => new
                        {
                            TenantId = t.Id,
                            FeatureSettings = t.Features.Select(f => new { Name = f.Key, Value = f.Value }),
                        }),
                    }, Json));
            }
        }

        /// <summary>The tenant of a tenant-scoped call: by the X-UIPATH-TenantGlobalId header, else by the tenant name in the route.</summary>
        public static Tenant CurrentTenant(HttpContext context)
        {
            string key = context.Request.Headers["X-UIPATH-TenantGlobalId"];
            var name = context.Request.RouteValues["tenantName"] as string;
            return Tenants.FirstOrDefault(t => key != null ? string.Equals(t.Key, key, StringComparison.OrdinalIgnoreCase) : string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        // OData: one "<field> eq <value>" clause as $filter, and a $select of Id, Key and Name.
        private static IResult GetTenants(string filter, string select)
        {
            var fields = string.IsNullOrEmpty(select) ? new[] { "Id", "Key", "Name" } : select.Split(',').Select(f => f.Trim()).ToArray();
            var clause = Regex.Match(filter ?? "", @"^\s*(\w+)\s+eq\s+'?([^']*)'?\s*$");
            if (fields.Concat(clause.Success ? new[] { clause.Groups[1].Value } : Array.Empty<string>()).Any(f => f is not ("Id" or "Key" or "Name"))
                || (!string.IsNullOrEmpty(filter) && !clause.Success))
            {
                return Results.BadRequest(new { message = "Only one '<Id|Key|Name> eq <value>' filter and a $select of Id, Key, Name are supported." });
            }

            object Field(Tenant t, string f) => f switch { "Id" => t.Id, "Key" => t.Key, _ => t.Name };
            var tenants = clause.Success
                ? Tenants.Where(t => string.Equals(Field(t, clause.Groups[1].Value).ToString(), clause.Groups[2].Value, StringComparison.OrdinalIgnoreCase))
                : Tenants;
            return Results.Json(new Dictionary<string, object>
            {
                ["@odata.context"] = "$metadata#Tenants",
                ["value"] = tenants.Select(t => fields.ToDictionary(f => f, f => Field(t, f))),
            }, Json);
        }
    }
}
