/*
 * Serves HTTP endpoints that list, read, create, update and soft-delete roles scoped to an
 * organization and tenant, each role carrying a set of action strings and a resource. Every
 * operation comes as a pair. One variant takes the organization and tenant ids from internal
 * request headers and is guarded by a bearer-token permission policy; it calls its twin, which
 * takes the ids from the URL under the CIS scheme. The route-based methods tag the current trace
 * activity, log the start, validate input and then work on the shared database context. Lookups go
 * through GetRoleFromDbAsync, and AddActionsToRole turns action strings into stored Action rows
 * before SaveChangesAsync commits them.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using PermissionService.Dto;
using PermissionService.Model;
using PermissionService.RolePolicy;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;
using Util;
using PermissionService.Exceptions;
using Util.Telemetry;
using Microsoft.ApplicationInsights.DataContracts;
using System.Diagnostics;
using Action = PermissionService.Model.Action;
using Role = PermissionService.Model.Role;

namespace PermissionService.Controllers
{
    /// <summary>
    /// Routes resolve under api/role. ApiController infers body and route binding and answers
    /// invalid model state with 400 before any action body runs.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class RoleController : PermissionBase, IRoleController
    {
        /// <summary>
        /// This is the same context instance handed to the base constructor. Every query and save
        /// in this class goes through it, so rows queued during one request are written by that
        /// request's SaveChangesAsync.
        /// </summary>
        private readonly PermissionsDbContext _context;
        private readonly ITelemetryClient _telemetry;

        public RoleController(
            PermissionsDbContext context,
            ITelemetryClient telemetryClient) : base(context, telemetryClient)
        {
            _context = context;
            _telemetry = telemetryClient;
        }

        /// <summary>
        /// Gets roles per tenant
        /// </summary>
        /// <returns>The list of roles</returns>
        [HttpGet(Name = nameof(GetRolesJwt))]
        [ApiExplorerSettings(GroupName = "PermissionsJwt")]
        [ProducesResponseType(typeof(IEnumerable<RoleDto>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(IEnumerable<RoleDto>), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(IEnumerable<RoleDto>), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(IEnumerable<RoleDto>), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(IEnumerable<RoleDto>), StatusCodes.Status503ServiceUnavailable)]
        [PolicyAuthorize(new[] { "insights:management:view" }, ResourcePath = "role", AuthenticationSchemes = "Bearer")]
        public async Task<ActionResult<IEnumerable<RoleDto>>> GetRolesJwt([FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId)
        {
            // This is a plain method call, so the CIS Authorize attribute on GetRoles is not
            // evaluated here. Only the PolicyAuthorize check on this action guards the request.
            return await GetRoles(organizationId, tenantId);
        }
        
        /// <summary>
        /// Route-based twin of GetRolesJwt. The ids come from the URL path and the caller is
        /// authenticated by the CIS scheme instead of the view permission policy.
        /// </summary>
        [HttpGet("{organizationId}/{tenantId}", Name = nameof(GetRoles))]
        [ApiExplorerSettings(GroupName = "Permissions")]
        [ProducesResponseType(typeof(IEnumerable<RoleDto>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(IEnumerable<RoleDto>), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(IEnumerable<RoleDto>), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(IEnumerable<RoleDto>), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(IEnumerable<RoleDto>), StatusCodes.Status503ServiceUnavailable)]
        [Authorize(AuthenticationSchemes = "CIS")]
        public async Task<ActionResult<IEnumerable<RoleDto>>> GetRoles(Guid organizationId, Guid tenantId)
        {
            // Tags are added only when a trace Activity is in flight. The null-conditional lets
            // untraced calls run without them.
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);

            _telemetry.LogInformation($"Starting GetRoles for '{organizationId}/{tenantId}'");

            // Tenant is included so the filter can compare its Id, and Actions is included so
            // RoleDto.FromModel sees each role's actions. The filter does not test IsDeleted, so
            // soft-deleted roles appear in the list. An unknown organization or tenant yields an
            // empty list with 200, not 404.
            return await _context.Roles
                .Include(r => r.Tenant)
                .Where(r => r.Tenant.Id == tenantId && r.OrganizationId == organizationId)
                .Include(r => r.Actions)
                .Select(r => RoleDto.FromModel(r)).ToListAsync();
        }

        /// <summary>
        /// Gets a role.
        /// </summary>
        /// <returns>The role</returns>
        [HttpGet("{id}", Name = nameof(GetRoleJwt))]
        [ApiExplorerSettings(GroupName = "PermissionsJwt")]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status503ServiceUnavailable)]
        [PolicyAuthorize(new[] { "insights:management:view" }, ResourcePath = "role", AuthenticationSchemes = "Bearer")]
        public async Task<ActionResult<RoleDto>> GetRoleJwt([FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId, Guid id)
        {
            // Delegates with the header ids. The route id is the role being read.
            return await GetRole(organizationId, tenantId, id);
        }
        [HttpGet("{organizationId}/{tenantId}/{id}", Name = nameof(GetRole))]
        [ApiExplorerSettings(GroupName = "Permissions")]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status503ServiceUnavailable)]
        [Authorize(AuthenticationSchemes = "CIS")]
        public async Task<ActionResult<RoleDto>> GetRole(Guid organizationId, Guid tenantId, Guid id)
        {
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);

            _telemetry.LogInformation($"Starting GetRole for '{organizationId}/{tenantId}/{id}'");

            // A role whose id exists but belongs to another tenant or organization also comes back
            // null, so it gets the same 404 as a missing one.
            var role = await GetRoleFromDbAsync(organizationId, tenantId, id);
            if (role == null)
            {
                return NotFound();
            }

            // The returned DTO is converted implicitly to an ActionResult, which gives 200 with
            // the mapped role as body.
            return RoleDto.FromModel(role);
        }
        
        /// <summary>
        /// Updates the role.
        /// </summary>
        [HttpPut("{id}", Name = nameof(UpdateRoleJwt))]
        [ApiExplorerSettings(GroupName = "PermissionsJwt")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
        [PolicyAuthorize(new[] { "insights:management:edit" }, ResourcePath = "role", AuthenticationSchemes = "Bearer")]
        public async Task<ActionResult<RoleDto>> UpdateRoleJwt([FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId, Guid id, [FromBody] RoleDto roleDto)
        {
            // Delegates with the header ids under the edit permission policy, which is stricter
            // than the view policy used by the read endpoints.
            return await UpdateRole(organizationId, tenantId, id, roleDto);
        }
        
        [HttpPut("{organizationId}/{tenantId}/{id}", Name = nameof(UpdateRole))]
        [ApiExplorerSettings(GroupName = "Permissions")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
        [Authorize(AuthenticationSchemes = "CIS")]
        public async Task<ActionResult<RoleDto>> UpdateRole(Guid organizationId, Guid tenantId, Guid id, RoleDto roleDto)
        {
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);

            _telemetry.LogInformation($"Starting UpdateRole for '{organizationId}/{tenantId}/{id}'");

            // can't change roleId via url
            if (id != roleDto.Id)
            {
                // The route id wins. With route id A and body Id B the request is refused before
                // any database work, so an existing role's Id can't be changed through this call.
                _telemetry.TrackTrace($"Missmatched Role Id : From request {id}, from body {roleDto.Id}", SeverityLevel.Error);
                return BadRequest("Missmatched Role Id");
            }
            
            // Both validators run before the database lookup. An invalid payload for a role that
            // doesn't exist therefore gets 400 rather than 404.
            if (!RoleValidator.IsValidActions(roleDto))
            {
                _telemetry.TrackTrace($"Role {id} contains invalid actions: {roleDto.Actions}", SeverityLevel.Warning);
                return BadRequest("Role contains invalid actions");
            }

            // Validate and Ensure the Given Resource Type is valid.
            if (!RoleValidator.IsValidResource(roleDto))
            {
                _telemetry.TrackTrace($"Role {id} contains invalid resource: {roleDto.Resource}", SeverityLevel.Warning);
                return BadRequest("Role contains invalid resource");
            }

            var role = await GetRoleFromDbAsync(organizationId, tenantId, id);
            if (role == null)
            {
                return NotFound();
            }

            // if name is different, make sure it doesn't collide with an existing one
            if (!string.Equals(roleDto.Name, role.Name))
            {
                // The clash check is scoped by tenant only and counts any role with that name,
                // including soft-deleted ones. A clash here returns 400, whereas CreateRole
                // answers the same clash with 409. Keeping the current name skips the check, so a
                // role never collides with itself.
                var exists = _context.Roles.Any(r => r.Tenant.Id == tenantId && r.Name == roleDto.Name);
                if (exists)
                {
                    _telemetry.TrackTrace($"A role with name '{roleDto.Name}' already exists for this tenant {tenantId}", SeverityLevel.Warning);
                    return BadRequest("A role with name '" + roleDto.Name + "' already exists for this tenant");
                }
            }

            // update properties
            role.Name = roleDto.Name;
            role.Resource = roleDto.Resource;
            // The old action set is dropped and rebuilt from the request, so the new list replaces
            // the old one rather than merging with it. An empty list leaves the role with no
            // actions.
            role.Actions = new List<Action>();

            // Any action strings not yet stored are queued as new Action rows on the context.
            await AddActionsToRole(role, roleDto.Actions);

            // Marking the entry Modified makes SaveChangesAsync write the role's columns. The new
            // Action rows queued above are inserted in the same save.
            _context.Entry(role).State = EntityState.Modified;
            await _context.SaveChangesAsync();

            return RoleDto.FromModel(role);
        }

        /// <summary>
        /// Creates a new role.
        /// </summary>
        [HttpPost(Name = nameof(CreateRoleJwt))]
        [ApiExplorerSettings(GroupName = "PermissionsJwt")]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status201Created)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status409Conflict)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status503ServiceUnavailable)]
        [PolicyAuthorize(new[] { "insights:management:edit" }, ResourcePath = "role", AuthenticationSchemes = "Bearer")]
        public async Task<ActionResult<RoleDto>> CreateRoleJwt([FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId, [FromBody] CreateRoleDto roleDto)
        {
            // Delegates with the header ids. The body must not carry an id, because CreateRole
            // assigns one.
            return await CreateRole(organizationId, tenantId, roleDto);
        }
        
        /// <summary>
        /// Route-based twin of CreateRoleJwt, authenticated by the CIS scheme.
        /// </summary>
        [HttpPost("{organizationId}/{tenantId}", Name = nameof(CreateRole))]
        [ApiExplorerSettings(GroupName = "Permissions")]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status201Created)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status409Conflict)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(RoleDto), StatusCodes.Status503ServiceUnavailable)]
        [Authorize(AuthenticationSchemes = "CIS")]
        public async Task<ActionResult<RoleDto>> CreateRole(Guid organizationId, Guid tenantId, [FromBody] CreateRoleDto roleDto)
        {
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);

            _telemetry.LogInformation($"Starting CreateRole for '{organizationId}/{tenantId}'");

            // not allowed
            if (roleDto.Id != Guid.Empty)
            {
                _telemetry.TrackTrace($"Create Role cannot contain 'id': {roleDto}", SeverityLevel.Warning);
                return BadRequest("Create Role cannot contain 'id'");
            }

            // The duplicate-name check comes before payload validation. A request that both reuses
            // a name and has invalid actions gets 409, not 400. Like the update check, it is
            // scoped by tenant and ignores IsDeleted.
            var exists = _context.Roles.Any(r => r.Tenant.Id == tenantId && r.Name == roleDto.Name);
            if (exists)
            {
                _telemetry.TrackTrace($"A role with name '{roleDto.Name}' already exists for this tenant {tenantId}", SeverityLevel.Warning);
                return Conflict("A role with name '" + roleDto.Name + "' already exists for this tenant");
            }

            if (!RoleValidator.IsValidActions(roleDto))
            {
                _telemetry.TrackTrace($"Role contains invalid actions: {roleDto.Actions}", SeverityLevel.Warning);
                return BadRequest("Role contains invalid actions");
            }

            // Validate and Ensure the Given Resource Type is valid.
            if (!RoleValidator.IsValidResource(roleDto))
            {
                _telemetry.TrackTrace("Role contains invalid resource: " + roleDto.Resource, SeverityLevel.Warning);
                return BadRequest("Role contains invalid resource");
            }

            var id = Guid.NewGuid();

            _telemetry.TrackTrace($"Creating role {roleDto.Name} for '{organizationId}/{tenantId}'", SeverityLevel.Information);

            // The tenant entity comes from the base-class helper and is awaited inside the
            // initializer. OrganizationId is stored on the role itself, and lookups filter on it
            // together with Tenant.Id.
            var role = new Role
            {
                Id = id,
                Tenant = await CreateTenantIfNotExist(organizationId, tenantId),
                OrganizationId = organizationId,
                Name = roleDto.Name,
                Actions = new List<Action>(),
                Resource = roleDto.Resource,
                IsDeleted = false
            };

            // Actions are resolved before the role is added, so the role and any new Action rows
            // go out in the single SaveChangesAsync that follows.
            await AddActionsToRole(role, roleDto.Actions);

            _context.Roles.Add(role);
            await _context.SaveChangesAsync();

            _telemetry.TrackTrace($"Created role {id} for {organizationId}/{tenantId}: {role.Name}", SeverityLevel.Information);
            
            // Created with an empty location string produces 201 with the DTO as body and no
            // meaningful Location header.
            return Created("", RoleDto.FromModel(role));
        }

        /// <summary>
        /// Deletes a role.
        /// </summary>
        [HttpDelete("{id}", Name = nameof(DeleteRoleJwt))]
        [ApiExplorerSettings(GroupName = "PermissionsJwt")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
        [PolicyAuthorize(new[] { "insights:management:edit" }, ResourcePath = "role", AuthenticationSchemes = "Bearer")]
        public async Task<ActionResult> DeleteRoleJwt([FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId, Guid id)
        {
            // Delegates with the header ids under the edit permission policy.
            return await DeleteRole(organizationId, tenantId, id);
        }
        
        /// <summary>
        /// Route-based twin of DeleteRoleJwt, authenticated by the CIS scheme.
        /// </summary>
        [HttpDelete("{organizationId}/{tenantId}/{id}", Name = nameof(DeleteRole))]
        [ApiExplorerSettings(GroupName = "Permissions")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
        [Authorize(AuthenticationSchemes = "CIS")]
        public async Task<ActionResult> DeleteRole(Guid organizationId, Guid tenantId, Guid id)
        {
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);

            _telemetry.LogInformation($"Starting DeleteRole for '{organizationId}/{tenantId}/{id}'");


            // Applies the same organization and tenant scope as GetRole, so a role from another
            // tenant returns 404.
            var role = await GetRoleFromDbAsync(organizationId, tenantId, id);
            if (role == null)
            {
                return NotFound();
            }

            // This is a soft delete: the row and its actions stay, and only IsDeleted flips.
            // Because the lookup ignores the flag, deleting an already deleted role finds it again
            // and succeeds.
            role.IsDeleted = true;

            await _context.SaveChangesAsync();
            // Answers 204 with no body.
            return NoContent();
        }

        /// <summary>
        /// Resolves action strings to Action entities, reusing stored rows and creating missing
        /// ones. For example, with the request ["read","write","read"] and only "read" stored:
        /// existing starts as [read]. The "write" value is not found, so a new Action is queued and
        /// appended. The second "read" matches, and role.Actions ends as [read, write].
        /// </summary>
        private async Task<Role> AddActionsToRole(Role role, IList<string> actions)
        {
            // A single query fetches every stored action whose Value is in the request list. EF
            // Core translates Contains on the list into an IN clause.
            var existing = await _context.Actions.Where(a => actions.Contains(a.Value)).ToListAsync();

            foreach (var actionString in actions)
            {
                // New actions are appended to existing as they are created. A value repeated in
                // the request therefore matches the first copy and does not produce a second
                // Action row.
                if (!existing.Any(a => a.Value == actionString))
                {
                    // The new Action is only queued on the context here. It is inserted when the
                    // caller runs SaveChangesAsync.
                    var action = new Action(Guid.NewGuid(), actionString);
                    _context.Add(action);
                    existing.Add(action);
                }
            }

            // The role now holds each distinct requested value once, whether it was already stored
            // or newly created, and any previous actions are replaced.
            role.Actions = existing;

            return role;
        }

        /// <summary>
        /// Returns null when nothing matches. The filter requires role id, tenant id and
        /// organization id all to match and does not test IsDeleted. Actions and Tenant are
        /// included because the DTO mapping and the update path read them.
        /// </summary>
        private async Task<Role?> GetRoleFromDbAsync(Guid organizationId, Guid tenantId, Guid roleId)
        {
            return await _context.Roles
                .Include(r => r.Actions)
                .Include(r => r.Tenant)
                .FirstOrDefaultAsync(r => r.Id == roleId && r.Tenant.Id == tenantId && r.OrganizationId == organizationId);
        }
    }
}
