using InstallerCommon.Logging;
using OrchestratorCommon.Orchestrator;

namespace UserMigrationTool;

/// <summary>
/// Moves the Orchestrator users who hold Insights roles into the Insights permission service.
/// </summary>
public class UserMigrator
{
    // The Orchestrator's Insights roles and the permission service roles they become.
    private static readonly Dictionary<string, string> InsightsRoles = new()
    {
        ["Insights Viewer"] = "Viewer",
        ["Insights Designer"] = "Designer",
    };

    private readonly Func<Guid, IUsersClient> _getUserClientForTenant;
    private readonly Func<Guid, IRolesClient> _getRolesClientForTenant;
    private readonly ITenantsClient _tenantsClient;
    private readonly Permission.IPermissionClient _permissionsClient;
    private readonly ICommandLineLogger _logger;

    public UserMigrator(
        Func<Guid, IUsersClient> GetUserClientForTenant,
        Func<Guid, IRolesClient> GetRolesClientForTenant,
        ITenantsClient tenantsClient,
        Permission.IPermissionClient permissionsClient,
        ICommandLineLogger logger)
    {
        _getUserClientForTenant = GetUserClientForTenant;
        _getRolesClientForTenant = GetRolesClientForTenant;
        _tenantsClient = tenantsClient;
        _permissionsClient = permissionsClient;
        _logger = logger;
    }

    /// <summary>
    /// Per tenant key, the users to migrate: the users with an Insights role in the tenant who are not in the
    /// permission service yet, each with the permission roles that its Insights roles become.
    /// </summary>
    public async Task<Dictionary<Guid, List<Permission.UserDto>>> FindUsersToMigrate()
    {
        var candidates = new Dictionary<Guid, List<Permission.UserDto>>();
        // Guid.Parse throws on a tenant key, or a user key below, that is not a Guid, and that
        // ends the whole search with no result.
        foreach (var tenant in (await _tenantsClient.GetAsync()).Value)
        {
            var tenantKey = Guid.Parse(tenant.Key);
            var tenantRoles = (await _getRolesClientForTenant(tenantKey).GetAsync()).Value
                .Select(r => r.Name)
                .Where(InsightsRoles.ContainsKey)
                .ToHashSet();
            // Only names that are keys of InsightsRoles are kept, so an empty set means no user
            // here can qualify; such a tenant gets no entry in the result.
            if (!tenantRoles.Any())
            {
                _logger.Log($"Tenant '{tenant.Name}': no Insights roles.");
                continue;
            }

            // On premises a tenant is its own organization in the permission service.
            var permissionRoles = await _permissionsClient.GetRolesAsync(tenantKey, tenantKey);
            // A tenant lacking any mapped role is skipped whole, which keeps the First lookup in
            // the role list below from throwing.
            var missingRoles = tenantRoles.Select(r => InsightsRoles[r]).Where(name => permissionRoles.All(p => p.Name != name)).ToList();
            if (missingRoles.Any())
            {
                _logger.Log($"Tenant '{tenant.Name}': the permission service has no role {string.Join(", ", missingRoles)} (is Insights enabled for it?); skipped.");
                continue;
            }

            var existingUsers = (await _permissionsClient.GetUsersAsync(tenantKey, tenantKey)).Select(u => u.Id).ToHashSet();
            var users = new List<Permission.UserDto>();
            foreach (var user in (await _getUserClientForTenant(tenantKey).GetAsync()).Value)
            {
                // A null role list counts as no roles.
                var roles = user.RolesList?.Where(tenantRoles.Contains).ToList() ?? new List<string>();
                if (!roles.Any())
                {
                    continue;
                }

                if (user.Type == "DirectoryGroup")
                {
                    _logger.Log($"Tenant '{tenant.Name}': group '{user.UserName}' skipped; groups are not supported.");
                    continue;
                }

                var id = Guid.Parse(user.Key);
                // Users the permission service already holds are not sent again, so a repeated run
                // adds only new ones.
                if (existingUsers.Contains(id))
                {
                    _logger.Log($"Tenant '{tenant.Name}': user '{user.UserName}' is already in the permission service.");
                    continue;
                }

                _logger.Log($"Tenant '{tenant.Name}': user '{user.UserName}' ({string.Join(", ", roles)}) to migrate.");
                // Distinct keeps one permission role when two Insights roles map to the same one;
                // an empty full name falls back to the user name.
                users.Add(new Permission.UserDto
                {
                    Id = id,
                    Name = string.IsNullOrEmpty(user.FullName) ? user.UserName : user.FullName,
                    Email = user.EmailAddress,
                    Roles = roles.Select(r => InsightsRoles[r]).Distinct()
                        .Select(name => permissionRoles.First(p => p.Name == name))
                        .Select(p => new Permission.UserRoleDto { Id = p.Id, Name = p.Name })
                        .ToList(),
                    TenantName = tenant.Name,
                    UserName = user.UserName,
                });
            }

            // A tenant that passed the checks but has no users still gets an empty list, which
            // MigrateUsers skips.
            candidates[tenantKey] = users;
        }

        return candidates;
    }

    /// <summary>
    /// Adds the users of each tenant, with their roles, to the permission service in one call per tenant.
    /// </summary>
    public async Task MigrateUsers(Dictionary<Guid, List<Permission.UserDto>> usersToMigrate)
    {
        // If a bulk call throws, earlier tenants stay migrated and later ones are not attempted.
        foreach (var (tenantKey, users) in usersToMigrate.Where(t => t.Value.Any()))
        {
            await _permissionsClient.BulkCreateUsersAsync(tenantKey, tenantKey, users);
            _logger.Log($"Tenant {tenantKey}: {users.Count} users migrated.");
        }
    }
}
