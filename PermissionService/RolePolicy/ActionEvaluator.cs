using System.Collections.Generic;
using System.Linq;

namespace PermissionService.RolePolicy
{
    public static class ActionEvaluator
    {
        /// <summary>
        /// Evaluate if a Role's action list contains the target action
        /// </summary>
        /// <param name="actions">Action IList extracted from Role</param>
        /// <param name="targetAction">Target Action for Role to validate</param>
        /// <returns>true if action matches</returns>
        public static bool EvaluateAction(IList<string> actions, string targetAction)
        {
            // True as soon as one role action passes PrefixEvaluator.IsPrefixOf against the
            // target. An empty list gives false.
            return actions.Any(a => PrefixEvaluator.IsPrefixOf(a, targetAction));
        }
    }
}
