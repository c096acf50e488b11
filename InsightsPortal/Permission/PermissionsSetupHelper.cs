/*
 * Sets up a tenant's permissions when an organization admin arrives. It checks that the caller is
 * an admin, makes sure the tenant has roles, and then makes sure the caller exists in the
 * permission service and holds the Admin role. PopulateDefaultPermissions runs this flow and calls
 * PopulateDefaultRoles, which adds the five default roles only when the tenant has no roles at
 * all. A caller who is not an admin, or a tenant with no role named "Admin", ends the flow with
 * only a telemetry trace and no changes.
 */
using Common.Telemetry;
using InsightsPortal.CIS;
using PermissionService.Controllers;
using PermissionService.Dto;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace InsightsPortal.Permission
{
    public class PermissionsSetupHelper
    {
        private readonly IRoleController _roles;
        private readonly IUserController _users;
        private readonly IAuthorizationChecker _authorizationEvaluator;
        private readonly IInsightsTelemetryClient _telemetry;

        public PermissionsSetupHelper(IRoleController roles, IUserController users, IAuthorizationChecker authorizationEvaluator, IInsightsTelemetryClient telemetry)
        {
            _roles = roles;
            _users = users;
            _authorizationEvaluator = authorizationEvaluator;
            _telemetry = telemetry;
        }

        public async Task PopulateDefaultPermissions(System.Guid organizationId, System.Guid tenantId, System.Guid userId, string name, string email)
        {
            // Only org admins should be setting permissions
            bool orgAdmin = await _authorizationEvaluator.IsOrganizationAdminAsync(organizationId, userId);
            // A caller who is not an admin changes nothing. The only record is a Verbose trace,
            // which may be filtered out of telemetry.
            if (!orgAdmin)
            {
                _telemetry.TrackTrace($"User {userId} is not Org Admin", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Verbose);
                return;
            }
            _telemetry.TrackTrace($"User {userId} is an Org Admin", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);
            // Populate the default roles, unless roles already exist
            var roles = await PopulateDefaultRoles(organizationId, tenantId);

            // The match is by exact, case-sensitive name. If a tenant already had roles but none
            // named "Admin", PopulateDefaultRoles returns them unchanged, so this is null and no
            // user is created or updated.
            var adminRole = roles.Where(r => r.Name == "Admin").FirstOrDefault();
            if (adminRole == null)
            {
                _telemetry.TrackTrace($"No Admin role found for {organizationId}/{tenantId}", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Warning);
                return;
            }

            // Create the user and grant admin role
            var user = (await _users.GetUser(organizationId, tenantId, userId)).Value;
            // A null Value is treated as "no such user". The new user is created holding only the
            // Admin role, with the given name and email.
            if (user == null)
            {
                _telemetry.TrackTrace($"Creating permission user for {userId}", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);
                await _users.CreateUser(organizationId, tenantId, new UserDto { Id = userId, Name = name, Email = email, Roles = new List<UserRoleDto> { new UserRoleDto { Id = adminRole.Id, Name = adminRole.Name } } });
            }
            else if (!user.Roles.Where(r => r.Id == adminRole.Id).Any())
            {
                _telemetry.TrackTrace($"Adding admin role to user {userId}", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);
                // Before Admin is added, any role ids that are not in the tenant's current role
                // list are dropped. For example, a user holding {Viewer, X}, where X is no longer
                // a tenant role, is saved as {Viewer, Admin}.
                user.Roles = user.Roles.Where(r => roles.Any(t => t.Id == r.Id)).ToList();
                user.Roles.Add(new UserRoleDto { Id = adminRole.Id, Name = adminRole.Name });
                await _users.UpdateUser(organizationId, tenantId, userId, user);
            }
        }

        public async Task<IEnumerable<RoleDto>> PopulateDefaultRoles(System.Guid organizationId, System.Guid tenantId)
        {
            var tenantRoles = (await _roles.GetRoles(organizationId, tenantId)).Value;

            // Any existing role, even just one such as "Viewer", means no defaults are added and
            // the list comes back as it is.
            if (tenantRoles.Count() > 0)
            {
                _telemetry.TrackTrace($"Roles exist for {organizationId}/{tenantId} : {string.Join(',', tenantRoles.Select(r => r.Name))}", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Verbose);
                return tenantRoles;
            }

            // All five defaults share the same resource, which covers everything under this
            // organization and tenant. They differ only in their action lists; for example, Admin
            // grants dashboard view plus management view and edit.
            var roles = new List<CreateRoleDto>
            {
                // Roles for management portal visibility
                new CreateRoleDto { Name = "Admin", Actions = new List<string> { "insights:dashboard:view", "insights:management:view", "insights:management:edit" }, Resource = $"insights/{organizationId}/{tenantId}/*" },
                // Dashboard roles
                new CreateRoleDto { Name = "Viewer", Actions = new List<string> { "insights:dashboard:view" }, Resource = $"insights/{organizationId}/{tenantId}/*" },
                new CreateRoleDto { Name = "Designer", Actions = new List<string> { "insights:dashboard:view", "insights:dashboard:edit" }, Resource = $"insights/{organizationId}/{tenantId}/*" },
                // Roles for ROI portal
                new CreateRoleDto { Name = "ROI Viewer", Actions = new List<string> { "insights:roi:view" }, Resource = $"insights/{organizationId}/{tenantId}/*" },
                new CreateRoleDto { Name = "ROI Editor", Actions = new List<string> { "insights:roi:view", "insights:roi:edit" }, Resource = $"insights/{organizationId}/{tenantId}/*" },
            };
            foreach (var role in roles)
            {
                if (!tenantRoles.Where(r => r.Name == role.Name).Any())
                {
                    _telemetry.TrackTrace($"Creating default role {role.Name} for tenant {tenantId}", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);
                    await _roles.CreateRole(organizationId, tenantId, role);
                }
            }
            // The roles are read again after creation so that the caller gets RoleDto entries
            // carrying their Ids, which the Admin grant uses. The CreateRoleDto inputs are not
            // returned.
            return (await _roles.GetRoles(organizationId, tenantId)).Value;
        }
    }
}
