using System.Collections.Generic;
using System.Linq;
using PermissionService.Model;

namespace PermissionService.RolePolicy
{
    public static class RoleEvaluator
    {
        /// <summary>
        /// Evaluate if a Role contains the said target action, resource pair
        /// </summary>
        /// <param name="role">Role model to pick apart</param>
        /// <param name="action">Target Action for Role to validate</param>
        /// <param name="resource">Resource for Role to validate</param>
        public static bool EvaluateRole(Role role, string action, string resource)
        {
            if (PrefixEvaluator.IsPrefixOf(role.Resource, resource))
            {
                // Action values are flattened to plain strings for ActionEvaluator.
                return ActionEvaluator.EvaluateAction(role.Actions.Select(a => a.Value).ToList(), action);
            }
            return false;
        }

        /// <summary>
        /// Evaluate a collection of roles with a target action, resource pair and see if any succeeds
        /// </summary>
        /// <param name="roles">Roles to evaluate against</param>
        /// <param name="action">Target Action for Role to validate</param>
        /// <param name="resource">Resource for Role to validate</param>
        /// <returns>true if any role passes the check</returns>
        public static bool EvaluateRoles(IList<Role> roles, string action, string resource)
        {
            // The resource filter runs first, so action lists are evaluated only for roles whose
            // resource matches.
            var matchedResource = roles.Where(p => PrefixEvaluator.IsPrefixOf(p.Resource, resource));
            var matchedRoles = matchedResource.Where(p => ActionEvaluator.EvaluateAction(p.Actions.Select(a => a.Value).ToList(), action)).ToList();
            // An empty role list gives false, so having no roles means no permission.
            return matchedRoles.Any();
        }
    }
}
