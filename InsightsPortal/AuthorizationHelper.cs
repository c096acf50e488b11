using System;
using System.Threading.Tasks;
using PermissionService.Controllers;
using PermissionService.Dto;
using PermissionService.RolePolicy;
using System.Collections.Generic;
using System.Linq;

namespace InsightsPortal
{
    /// <summary>
    /// Helper for auth-api
    /// </summary>
    public class AuthorizationHelper
    {
        private readonly AuthorizationController _authorizationApi;

        public AuthorizationHelper(AuthorizationController authorizationApi)
        {
            _authorizationApi = authorizationApi;
        }

        /// <summary>
        /// Build a resource identifier in Accountability Service's format. E.g.
        /// insights/9876/1234/*
        /// </summary>
        /// <param name="accountId">Account ID</param>
        /// <param name="tenantId">Tenant ID</param>
        /// <param name="resourceIdentifier">Resource identifier</param>
        /// <returns></returns>
        public static string ResourceUri(string accountId, string tenantId, string resourceIdentifier = null)
        {
            // Only null becomes the tenant-wide "*"; an empty suffix is passed through as it is.
            return new Resource(new[] { "insights", accountId, tenantId, resourceIdentifier ?? '*'.ToString() }).ToString();
        }

        /// <summary>
        /// Check if a user has access to a certain resource, following "default deny" principle
        /// </summary>
        /// <param name="accountId">Account ID</param>
        /// <param name="tenantId">Tenant ID</param>
        /// <param name="userId">User Id</param>
        /// <param name="action">Action</param>
        /// <param name="resourceSuffix">Optional resource suffix</param>
        /// <returns>True if authorized, false otherwise</returns>
        public virtual async Task<Boolean> IsAuthorizedAsync(string accountId, string tenantId, Guid userId, string action, string resourceSuffix = null)
        {
            // The suffix narrows the resource; without it, the check covers the whole tenant.
            var request = new AuthorizationRequest()
            {
                UserId = userId,
                Action = action,
                Resource = ResourceUri(accountId, tenantId, resourceSuffix)
            };

            // A missing result throws instead of returning false, so a failed lookup is never
            // mistaken for a denial.
            var authResult = await _authorizationApi.UserHasAccess(request);
            if (authResult?.Value == null)
            {
                throw new InvalidOperationException($"Unable to get permissions for user {userId}");
            }

            // Any answer other than Allow counts as denied.
            return authResult.Value.Auth == Access.Allow;
        }

        /// <summary>
        /// Check if a user has access to a perform multiple actions on an account+tenant
        /// </summary>
        /// <param name="accountId">Account ID</param>
        /// <param name="tenantId">Tenant ID</param>
        /// <param name="userId">User Id</param>
        /// <param name="actions">Actions</param>
        /// <returns>AuthorizationResponse</returns>
        public virtual async Task<AuthorizationResponse[]> GetBulkAuthorizationAsync(string accountId, string tenantId, Guid userId, IList<string> actions)
        {
            // Every action is checked against the tenant-wide resource, with no suffix. Results
            // are returned as the service gives them.
            var request = new BulkAuthorizationRequest()
            {
                UserId = userId,
                Actions = actions.Select(a => new ActionResource { Action = a, Resource = ResourceUri(accountId, tenantId) }).ToList()
            };

            var authResult = await _authorizationApi.BulkUserHasAccess(request);
            if (authResult?.Value == null)
            {
                throw new InvalidOperationException($"Unable to get permissions for user {userId}");
            }

            return authResult.Value;
        }

        /// <summary>
        /// Get the list of actions that a user is authorized for
        /// </summary>
        /// <param name="accountId">Account ID</param>
        /// <param name="tenantId">Tenant ID</param>
        /// <param name="userId">User Id</param>
        /// <param name="actions">Actions</param>
        /// <returns>Supported Actions</returns>
        public virtual async Task<IEnumerable<string>> GetSupportedActionsAsync(string accountId, string tenantId, Guid userId, IList<string> actions)
        {
            var results = await GetBulkAuthorizationAsync(accountId, tenantId, userId, actions);
            // Denied actions are left out. The query is lazy, so each enumeration of the result
            // runs the filter again over the same fetched array.
            return results.Where(a => a.Auth == Access.Allow).Select(a => a.Action);
        }
    }
}
