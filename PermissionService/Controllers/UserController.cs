/*
 * Exposes user management for one organization and tenant over HTTP, with every operation offered
 * twice: a Bearer-authorized route that reads the organization and tenant ids from internal
 * request headers and delegates to a CIS-authorized route that takes them from the path. The
 * route-based methods load users through _context with their roles and tenant links, enrich them
 * through _directoryHelper, and rewrite the tenant's role set through UpdateUserTenantRoles. Most
 * of them finish with a single SaveChangesAsync. Creation goes through InternalCreateUser, which
 * either builds a new user or reattaches an existing one; reattached users then get a background
 * call on _lookerClient to clear their disabled flag. Deletion calls RemoveTenant and drops that
 * tenant's roles, and the user entity is updated rather than removed from the context.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using PermissionService.Model;
using PermissionService.Dto;
using System.Collections.Generic;
using PermissionService.Exceptions;
using Util.Telemetry;
using PermissionService.Directory;
using LookerCommon;
using User = PermissionService.Model.User;

namespace PermissionService.Controllers
{
    /// <summary>
    /// Both route families share the api/[controller] prefix, so the short Bearer routes such as
    /// {id} and bulk sit beside the longer {organizationId}/{tenantId}/... routes.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class UserController : PermissionBase, IUserController
    {
        /// <summary>
        /// Every query, the helper methods' staged changes and the single save per request all go
        /// through this one context, so changes staged inside helpers are written by the caller's
        /// SaveChangesAsync.
        /// </summary>
        private readonly PermissionsDbContext _context;
        private readonly IDirectoryUserHelper _directoryHelper;
        private readonly ITelemetryClient _telemetry;
        private IConfiguration _config;
        private readonly IHttpsLookerClient _lookerClient;

        /// <summary>
        /// Passes the same context and telemetry client to PermissionBase, so the base class and
        /// this controller work on the same tracked entities.
        /// </summary>
        public UserController(
            PermissionsDbContext context,
            ITelemetryClient telemetryClient,
            IConfiguration config,
            IDirectoryUserHelper directoryHelper,
            IHttpsLookerClient lookerClient) : base(context, telemetryClient)
        {
            _context = context;
            _telemetry = telemetryClient;
            _config = config;
            _directoryHelper = directoryHelper;
            _lookerClient = lookerClient;
        }

        #region JWT
        /// <summary>
        /// Bearer variant that requires the insights:management:view policy on the user resource.
        /// It takes the organization and tenant ids from the internal headers instead of the route
        /// and returns whatever GetUsers returns.
        /// </summary>
        [PolicyAuthorize("insights:management:view", ResourcePath = "user", AuthenticationSchemes = "Bearer")]
        [HttpGet(Name = nameof(GetUsersJwt))]
        [ApiExplorerSettings(GroupName = "PermissionsJwt")]
        [ProducesResponseType(typeof(IEnumerable<UserDto>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(IEnumerable<UserDto>), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(IEnumerable<UserDto>), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(IEnumerable<UserDto>), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(IEnumerable<UserDto>), StatusCodes.Status503ServiceUnavailable)]

        public async Task<ActionResult<IEnumerable<UserDto>>> GetUsersJwt(
            [FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId,
            [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId
            )
        {
            return await GetUsers(organizationId, tenantId);
        }
        #endregion

        /// <summary>
        /// CIS-authenticated variant where the ids come from path segments, so [ApiController]
        /// model binding rejects a malformed Guid with 400 before this method runs.
        /// </summary>
        [Authorize(AuthenticationSchemes = "CIS")]
        [HttpGet("{organizationId}/{tenantId}", Name = nameof(GetUsers))]
        [ApiExplorerSettings(GroupName = "Permissions")]
        [ProducesResponseType(typeof(IEnumerable<UserDto>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(IEnumerable<UserDto>), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(IEnumerable<UserDto>), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(IEnumerable<UserDto>), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(IEnumerable<UserDto>), StatusCodes.Status503ServiceUnavailable)]
        public async Task<ActionResult<IEnumerable<UserDto>>> GetUsers(Guid organizationId, Guid tenantId)
        {
            // Tags the current trace activity with tenant and organization so later telemetry from
            // this request can be filtered by them. The null-conditional skips tagging when no
            // activity is running.
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);

            _telemetry.LogInformation($"Starting GetUsers for '{organizationId}/{tenantId}'");

            // Keeps only users with a TenantUsers link to tenantId and eager-loads the tenant
            // links and the roles with their tenants, so the DTO mapping finds them already
            // loaded. Sorting by Name fixes the response order.
            var users = await _context.Users
                .Include(u => u.TenantUsers).ThenInclude(tu => tu.Tenant)
                .Include(u => u.Roles).ThenInclude(r => r.Tenant)
                .Where(u => u.TenantUsers.Any(t => t.TenantsId == tenantId))
                .OrderBy(u => u.Name)
                .ToArrayAsync();

            // Starts enrichment for every user at once and waits for all of them. A tenant with no
            // users gives an empty array, and WhenAll completes at once.
            await Task.WhenAll(users.Select(u => _directoryHelper.AddDirectoryInfo(u)));
            // If the directory step changed any tracked user, this writes those changes. With
            // nothing changed, the save writes nothing.
            await _context.SaveChangesAsync();

            return users.Select(u => UserDto.FromModel(u)).ToList();
        }

        #region JWT
        /// <summary>
        /// Uses the same header-to-route delegation for a single user, while the user id still
        /// comes from the path.
        /// </summary>
        [PolicyAuthorize("insights:management:view", ResourcePath = "user", AuthenticationSchemes = "Bearer")]
        [HttpGet("{id}", Name = nameof(GetUserJwt))]
        [ApiExplorerSettings(GroupName = "PermissionsJwt")]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status503ServiceUnavailable)]
        public async Task<ActionResult<UserDto>> GetUserJwt(
            [FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId,
            [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId,
            Guid id)
        {
            return await GetUser(organizationId, tenantId, id);
        }
        #endregion

        [Authorize(AuthenticationSchemes = "CIS")]
        [HttpGet("{organizationId}/{tenantId}/{id}", Name = nameof(GetUser))]
        [ApiExplorerSettings(GroupName = "Permissions")]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status503ServiceUnavailable)]
        public async Task<ActionResult<UserDto>> GetUser(Guid organizationId, Guid tenantId, Guid id)
        {
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);

            _telemetry.LogInformation($"Starting GetUser for '{organizationId}/{tenantId}/{id}'");

            // Returns null unless the id exists, belongs to organizationId and is linked to
            // tenantId, so a user in another tenant or organization gets 404.
            var user = await GetUserFromDbAsync(organizationId, tenantId, id);

            if (user == null)
            {
                return NotFound();
            }

            // Enriches the user for this response only. No SaveChangesAsync follows, so unlike
            // GetUsers, nothing from this step is persisted here.
            user = await _directoryHelper.AddDirectoryInfo(user);

            return UserDto.FromModel(user);
        }

        #region JWT
        /// <summary>
        /// Requires the edit policy. The path id and the body are both forwarded, so the id
        /// mismatch check in UpdateUser applies here too.
        /// </summary>
        [PolicyAuthorize("insights:management:edit", ResourcePath = "user", AuthenticationSchemes = "Bearer")]
        [HttpPut("{id}", Name = nameof(UpdateUserJwt))]
        [ApiExplorerSettings(GroupName = "PermissionsJwt")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
        public async Task<ActionResult<UserDto>> UpdateUserJwt(
            [FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId,
            [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId,
            Guid id, [FromBody] UserDto userDto)
        {
            return await UpdateUser(organizationId, tenantId, id, userDto);
        }
        #endregion

        [Authorize(AuthenticationSchemes = "CIS")]
        [HttpPut("{organizationId}/{tenantId}/{id}", Name = nameof(UpdateUser))]
        [ApiExplorerSettings(GroupName = "Permissions")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
        public async Task<ActionResult<UserDto>> UpdateUser(Guid organizationId, Guid tenantId, Guid id, UserDto userDto)
        {
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);

            _telemetry.LogInformation($"Starting GetUser for '{organizationId}/{tenantId}/{id}'");

            // A path id that differs from the body id is rejected with 400 before any database
            // read, so a body can only change the user named in the route.
            if (id != userDto.Id)
            {
                _telemetry.TrackTrace($"Mismatched User Id : From request {id}, from body {userDto.Id}", SeverityLevel.Error);
                return BadRequest("Mismatched User Id");
            }

            // Uses the same tenant and organization scoping as GetUser, so a user not linked to
            // this tenant gets 404 even if it exists elsewhere.
            var user = await GetUserFromDbAsync(organizationId, tenantId, id);
            if (user == null)
            {
                return NotFound();
            }

            // Name and email from the body are copied before enrichment, so enrichment runs on the
            // new values, and its returned user is the one that gets saved.
            user.Name = userDto.Name;
            user.Email = userDto.Email;
            user = await _directoryHelper.AddDirectoryInfo(user);

            // Replaces only this tenant's roles with the body's list. An unknown or foreign role
            // id throws a 404 ExternalHttpException before SaveChangesAsync, so nothing is
            // written.
            await UpdateUserTenantRoles(organizationId, tenantId, userDto.Roles, user);

            // Update walks the reachable graph, so the roles just added are tracked together with
            // the user.
            _context.Update(user);

            await _context.SaveChangesAsync();

            return UserDto.FromModel(user);
        }

        #region JWT
        /// <summary>
        /// Bearer variant of CreateUser; the ids come from the headers and the user data from the
        /// body.
        /// </summary>
        [PolicyAuthorize("insights:management:edit", ResourcePath = "user", AuthenticationSchemes = "Bearer")]
        [HttpPost(Name = nameof(CreateUserJwt))]
        [ApiExplorerSettings(GroupName = "PermissionsJwt")]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status201Created)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status503ServiceUnavailable)]
        public async Task<ActionResult<UserDto>> CreateUserJwt(
            [FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId,
            [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId,
            [FromBody] UserDto userDto)
        {
            return await CreateUser(organizationId, tenantId, userDto);
        }
        #endregion

        [Authorize(AuthenticationSchemes = "CIS")]
        [HttpPost("{organizationId}/{tenantId}", Name = nameof(CreateUser))]
        [ApiExplorerSettings(GroupName = "Permissions")]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status201Created)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(UserDto), StatusCodes.Status503ServiceUnavailable)]
        public async Task<ActionResult<UserDto>> CreateUser(Guid organizationId, Guid tenantId, UserDto userDto)
        {
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);
            _telemetry.LogInformation($"Starting CreateUser for user {userDto.Id} in tenant {tenantId}");

            // Builds or reattaches the user and stages it without saving. Conflicts come back as
            // ExternalHttpException with 400 or 409, and an unknown role id with 404.
            var userAndCreated = await InternalCreateUser(organizationId, tenantId, userDto);
            // Saving first means the reattached user is committed before the external client is
            // told to re-enable it.
            await _context.SaveChangesAsync();

            // Created is false when a row with this id already existed in the organization, either
            // with an inactive link or with a link to another tenant only. For those users the
            // external disabled flag for this tenant is cleared, while brand-new users skip the
            // call.
            if (!userAndCreated.Created)
            {
                // Fire-and-forget: the response does not wait for the external call, and a failure
                // there does not change the 201. The OnlyOnFaulted continuation only records the
                // exception through telemetry.
                var _ = Task.Run(async () =>
                {
                    await _lookerClient.UpdateLookerUserDisabledAsync(userAndCreated.User.Id.ToString(), tenantId.ToString(), isDisabled: false);
                }).ContinueWith(t => _telemetry.TrackException(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
            }

            // Returns 201 with an empty Location value and the mapped user.
            return Created("", UserDto.FromModel(userAndCreated.User));
        }

        #region JWT
        /// <summary>
        /// Bearer variant of BulkCreateUser; the ids come from the headers and the array from the
        /// body.
        /// </summary>
        [PolicyAuthorize("insights:management:edit", ResourcePath = "user", AuthenticationSchemes = "Bearer")]
        [HttpPost("bulk", Name = nameof(BulkCreateUserJwt))]
        [ApiExplorerSettings(GroupName = "PermissionsJwt")]
        [ProducesResponseType(typeof(UserDto[]), StatusCodes.Status201Created)]
        [ProducesResponseType(typeof(UserDto[]), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(UserDto[]), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(UserDto[]), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(UserDto[]), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(UserDto[]), StatusCodes.Status503ServiceUnavailable)]
        public async Task<ActionResult<UserDto[]>> BulkCreateUserJwt(
            [FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId,
            [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId,
            [FromBody] UserDto[] userDtos)
        {
            return await BulkCreateUser(organizationId, tenantId, userDtos);
        }
        #endregion

        [Authorize(AuthenticationSchemes = "CIS")]
        [HttpPost("{organizationId}/{tenantId}/bulk", Name = nameof(BulkCreateUser))]
        [ApiExplorerSettings(GroupName = "Permissions")]
        [ProducesResponseType(typeof(UserDto[]), StatusCodes.Status201Created)]
        [ProducesResponseType(typeof(UserDto[]), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(UserDto[]), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(UserDto[]), StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(typeof(UserDto[]), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(UserDto[]), StatusCodes.Status503ServiceUnavailable)]
        public async Task<ActionResult<UserDto[]>> BulkCreateUser(Guid organizationId, Guid tenantId, UserDto[] userDtos)
        {
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);
            _telemetry.LogInformation($"Starting BulkCreateUser for users {String.Join(',', userDtos.Select(u => u.Id).ToList())} in tenant {tenantId}");

            // userList keeps request order for the response. toUpdateInLooker collects the
            // existing users whose external flag is cleared once the batch has been saved.
            var userList = new List<User>();
            var toUpdateInLooker = new List<User>();
            foreach (var userDto in userDtos)
            {
                // Each item is staged into the same context in turn. If any item throws, the
                // request ends before SaveChangesAsync and none of the batch is saved. The lookup
                // inside reads the database, so it does not see an id that was staged earlier in
                // the same batch.
                var userAndCreated = await InternalCreateUser(organizationId, tenantId, userDto);
                userList.Add(userAndCreated.User);

                if (!userAndCreated.Created)
                {
                    toUpdateInLooker.Add(userAndCreated.User);
                }
            }
            // One save commits the whole batch together.
            await _context.SaveChangesAsync();

            // The background re-enable call runs for each reattached user only after the save.
            // Each call has its own fault continuation, so one failing call does not stop the
            // others.
            foreach (var userToUpdateInLooker in toUpdateInLooker)
            {
                var _ = Task.Run(async () =>
                {
                    await _lookerClient.UpdateLookerUserDisabledAsync(userToUpdateInLooker.Id.ToString(), tenantId.ToString(), isDisabled: false);
                }).ContinueWith(t => _telemetry.TrackException(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
            }

            return Created("", userList.Select(u => UserDto.FromModel(u)).ToArray());
        }

        /// <summary>
        /// Pairs the staged user with whether it was newly constructed. Created decides between Add
        /// and Update and whether the caller re-enables the external account.
        /// </summary>
        private class UserAndCreated
        {
            public User User;
            public bool Created;
        }

        /// <summary>
        /// Stages one user for tenantId without saving. The cases are: an unknown id becomes a new
        /// User with Created true; an id in another organization gives 400; an active link to this
        /// tenant gives 409; an inactive link to this tenant is undeleted; an id in this
        /// organization without this tenant gets a new TenantUser link. The tenant's roles are then
        /// replaced from the DTO.
        /// </summary>
        private async Task<UserAndCreated> InternalCreateUser(Guid organizationId, Guid tenantId, UserDto userDto)
        {
            // The unfiltered lookup finds the id in any organization and in any state that global
            // filters would hide, so cross-organization collisions and inactive links are both
            // detected.
            var dbUser = await GetUserUnfilteredAsync(organizationId, userDto.Id);
            if (dbUser != null && dbUser.OrganizationId != organizationId)
            {
                _telemetry.TrackTrace($"A user with id '{userDto.Id}' already exists in another organization {tenantId}", SeverityLevel.Warning);
                throw new ExternalHttpException($"User with id '{userDto.Id}' cannot be added", StatusCodes.Status400BadRequest);
            }

            // This is null when the user is new or has no link to this tenant. An existing link
            // may be inactive, and the next check lets that case through.
            var tenantUser = dbUser?.TenantUsers.FirstOrDefault(t => t.TenantsId == tenantId);
            if (dbUser != null && tenantUser != null && tenantUser.IsActive())
            {
                _telemetry.TrackTrace($"A user with id '{userDto.Id}' already exists for this tenant {tenantId}", SeverityLevel.Warning);
                throw new ExternalHttpException($"A user with id '{userDto.Id}' already exists for this tenant", StatusCodes.Status409Conflict);
            }

            // is the user already in the DB for a different tenant ? 
            var newTenantUser = dbUser == null;

            // newTenantUser is true only when no row with this id exists at all. An existing row
            // keeps Created false even when it gains a brand-new tenant link.
            var user = dbUser;
            if (newTenantUser)
            {
                _telemetry.TrackTrace($"User {userDto.Id} does not exist for any tenant, creating new instance", SeverityLevel.Information);

                // Roles starts as an empty list so that UpdateUserTenantRoles can call RemoveAll
                // on it, and the tenant link is attached below.
                user = new User()
                {
                    Id = userDto.Id,
                    OrganizationId = organizationId,
                    Roles = new List<Role>()
                };
            }
            else
            {
                _telemetry.TrackTrace($"User {user.Id} was found in a deleted state", SeverityLevel.Information);
            }

            // Since we are adding a user to a tenant, this is informing us of existing tenants potentially, and ones that we need to create ahead of time.
            var tenant = await CreateTenantIfNotExist(organizationId, tenantId);
            // Makes sure the collection exists before the Add below, whether the user was just
            // constructed or loaded.
            if (user.TenantUsers == null)
            {
                user.TenantUsers = new List<TenantUser>();
            }

            // A tenantUser that reaches this point is an inactive link, because an active one
            // already threw 409 above. It is reused instead of being duplicated.
            if (tenantUser != null)
            {
                _telemetry.TrackTrace($"Undeleting user {tenantUser.UsersId} for tenant {tenantUser.TenantsId}", SeverityLevel.Information);
                tenantUser.Undelete();
            }
            else
            {
                _telemetry.TrackTrace($"Adding user {user.Id} to tenant {tenant.Id}", SeverityLevel.Information);
                user.TenantUsers.Add(new TenantUser(tenant, user));
            }

            user.Name = userDto.Name;
            user.Email = userDto.Email;

            // The user returned by enrichment replaces the local one for the rest of the method.
            user = await _directoryHelper.AddDirectoryInfo(user);

            // Every role id in the DTO must exist in this tenant and organization, or the method
            // throws 404 before anything is staged as Add or Update.
            await UpdateUserTenantRoles(organizationId, tenantId, userDto.Roles, user);

            // An existing row is marked for update and a new one for insert. Calling Add on a
            // loaded user would try to insert its key a second time.
            if (!newTenantUser)
            {
                _context.Users.Update(user);
            }
            else
            {
                _context.Users.Add(user);
            }
            return new UserAndCreated() { Created = newTenantUser, User = user };
        }

        #region JWT
        /// <summary>
        /// Bearer variant of DeleteUser; the user id comes from the path.
        /// </summary>
        [PolicyAuthorize("insights:management:edit", ResourcePath = "user", AuthenticationSchemes = "Bearer")]
        [HttpDelete("{id}", Name = nameof(DeleteUserJwt))]
        [ApiExplorerSettings(GroupName = "PermissionsJwt")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
        public async Task<IActionResult> DeleteUserJwt(
            [FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId,
            [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId,
            Guid id)
        {
            return await DeleteUser(organizationId, tenantId, id);
        }
        #endregion

        [Authorize(AuthenticationSchemes = "CIS")]
        [HttpDelete("{organizationId}/{tenantId}/{id}", Name = nameof(DeleteUser))]
        [ApiExplorerSettings(GroupName = "Permissions")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        public async Task<IActionResult> DeleteUser(Guid organizationId, Guid tenantId, Guid id)
        {
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);

            _telemetry.LogInformation($"Starting CreateUser for '{organizationId}/{tenantId}/{id}'");

            // Only a user linked to this tenant in this organization can be deleted; any other id
            // gets 404.
            var user = await GetUserFromDbAsync(organizationId, tenantId, id);
            if (user == null)
            {
                return NotFound();
            }

            // Delete the user
            user.RemoveTenant(tenantId);
            // An empty list removes every role the user holds in this tenant and adds none. With
            // zero ids the count check compares 0 to 0 and never throws. Roles in other tenants
            // stay.
            await UpdateUserTenantRoles(organizationId, tenantId, new List<UserRoleDto>(), user);

            _context.Update(user);

            await _context.SaveChangesAsync();

            // Answers 204 with no body.
            return NoContent();
        }

        #region JWT
        /// <summary>
        /// Bearer variant of BulkDeleteUser; the ids come from the body as a Guid array.
        /// </summary>
        [PolicyAuthorize("insights:management:edit", ResourcePath = "user", AuthenticationSchemes = "Bearer")]
        [HttpDelete("bulk", Name = nameof(BulkDeleteUserJwt))]
        [ApiExplorerSettings(GroupName = "PermissionsJwt")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
        public async Task<IActionResult> BulkDeleteUserJwt(
            [FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId,
            [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId,
            [FromBody] Guid[] ids)
        {
            return await BulkDeleteUser(organizationId, tenantId, ids);
        }
        #endregion

        [Authorize(AuthenticationSchemes = "CIS")]
        [HttpDelete("{organizationId}/{tenantId}/bulk", Name = nameof(BulkDeleteUser))]
        [ApiExplorerSettings(GroupName = "Permissions")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status401Unauthorized)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable)]
        public async Task<IActionResult> BulkDeleteUser(Guid organizationId, Guid tenantId, [FromBody] Guid[] ids)
        {
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);

            _telemetry.LogInformation($"Starting BulkDeleteUser for users {String.Join(',', ids)} in tenant {tenantId}");

            // Ids are processed in order against one context. The first id not found returns 404
            // before SaveChangesAsync, so removals staged for earlier ids are not saved by this
            // method. An empty array skips the loop, still saves and returns 200.
            foreach (var id in ids)
            {
                var user = await GetUserFromDbAsync(organizationId, tenantId, id);
                if (user == null)
                {
                    return NotFound();
                }

                // Delete the user
                user.RemoveTenant(tenantId);
                await UpdateUserTenantRoles(organizationId, tenantId, new List<UserRoleDto>(), user);

                _context.Update(user);
            }

            await _context.SaveChangesAsync();

            return Ok();
        }

        /// <summary>
        /// This is the scoped lookup used by read, update and delete. It matches id, organization
        /// and a TenantUsers link to tenantId, subject to any global query filters on the context.
        /// It eager-loads roles with their tenants and the tenant links, so role replacement can
        /// read r.Tenant.Id.
        /// </summary>
        private async Task<User> GetUserFromDbAsync(Guid organizationId, Guid tenantId, Guid UserId)
        {
            return await _context.Users
                    .Include(u => u.Roles).ThenInclude(r => r.Tenant)
                    .Include(u => u.TenantUsers).ThenInclude(tu => tu.Tenant)
                    .FirstOrDefaultAsync(u => u.Id == UserId &&
                        u.TenantUsers.Any(t => t.TenantsId == tenantId) &&
                        u.OrganizationId == organizationId);
        }

        /// <summary>
        /// Matches on id alone, across organizations, and bypasses any global query filters.
        /// InternalCreateUser compares OrganizationId itself to reject an id that belongs to
        /// another organization.
        /// </summary>
        private async Task<User> GetUserUnfilteredAsync(Guid organizationId, Guid UserId)
        {
            return await _context.Users
                    .Include(u => u.Roles).ThenInclude(r => r.Tenant)
                    .Include(u => u.TenantUsers).ThenInclude(tu => tu.Tenant)
                    .IgnoreQueryFilters()
                    .FirstOrDefaultAsync(u => u.Id == UserId);
        }

        /// <summary>
        /// Replaces the user's roles for one tenant. It drops the roles whose Tenant.Id is
        /// tenantId, then adds the requested ones after checking that each exists in this tenant
        /// and organization. Roles of other tenants are untouched, and r.Tenant must be loaded on
        /// every role, which both lookups ensure. Nothing is saved here; the caller saves.
        /// </summary>
        private async Task UpdateUserTenantRoles(Guid organizationId, Guid tenantId, List<UserRoleDto> newRoles, User user)
        {
            // Delete the roles assigned for this tenant
            user.Roles.RemoveAll(r => r.Tenant.Id == tenantId);
            _telemetry.TrackTrace($"UpdateUserTenantRoles - User: {user.Id}, Roles: {newRoles}", SeverityLevel.Information);

            // A null list counts as empty, so all of this tenant's roles are removed and none are
            // added.
            List<Guid> roleIds = newRoles == null ? new List<Guid>() : newRoles.Select(r => r.Id).ToList();

            // Runs synchronously through ToList. roleIds.Contains is translated into an IN filter
            // over the requested ids.
            var rolesInDb = _context.Roles.Include(r => r.Tenant).Where(r =>
                                        roleIds.Contains(r.Id) &&
                                        r.Tenant.Id == tenantId &&
                                        r.OrganizationId == organizationId
                                        ).ToList();

            // Any requested id missing from this tenant or organization makes the counts differ.
            // Example: ids [A, B] where B belongs to another tenant gives one match, so 2 != 1
            // throws 404. A repeated id [A, A] also throws, because the database returns A only
            // once. The in-memory removal above has already happened, but it is not saved once the
            // exception propagates.
            if (roleIds.Count != rolesInDb.Count)
            {
                _telemetry.TrackTrace($"Unable to find roles for user '{user.Id}'", SeverityLevel.Warning);
                throw new ExternalHttpException($"Unable to find roles for user '{user.Id}", StatusCodes.Status404NotFound);
            }

            // Adds the tracked Role entities loaded above, so existing roles are linked and not
            // inserted again.
            user.Roles.AddRange(rolesInDb);
        }
    }
}
