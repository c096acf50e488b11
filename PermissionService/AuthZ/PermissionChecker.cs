/*
 * Answers permission checks from the database. GetRolesAsync loads a user's roles with their
 * actions through PermissionsDbContext. Both public methods hand those roles to
 * RoleEvaluator.EvaluateRoles, once for each action and resource pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using PermissionService.Dto;
using PermissionService.Model;
using PermissionService.RolePolicy;

namespace PermissionService.AuthZ
{
    /// <summary>
    /// Grants an action on a resource when one of the user's roles (not deleted) covers both.
    /// </summary>
    public class PermissionChecker : IPermissionChecker
    {
        private readonly PermissionsDbContext _context;

        public PermissionChecker(PermissionsDbContext context)
        {
            _context = context;
        }

        public async Task<bool> IsGrantedAsync(Guid userId, string action, string resource)
        {
            return RoleEvaluator.EvaluateRoles(await GetRolesAsync(userId), action, resource);
        }

        public async Task<List<bool>> IsGrantedBulkAsync(Guid userId, IList<ActionResource> actionResources)
        {
            // The roles are queried once and reused, so checking many pairs costs one database
            // round trip; results keep the order of actionResources.
            var roles = await GetRolesAsync(userId);
            return actionResources.Select(a => RoleEvaluator.EvaluateRoles(roles, a.Action, a.Resource)).ToList();
        }

        private async Task<IList<Role>> GetRolesAsync(Guid userId)
        {
            // An unknown user id gives an empty list. Deleted roles are dropped by the Role query
            // filter, and Include loads each role's actions for the evaluator.
            return await _context.Users
                .Where(u => u.Id == userId)
                .SelectMany(u => u.Roles)
                .Include(r => r.Actions)
                .ToListAsync();
        }
    }
}
