using System;

namespace PermissionService.RolePolicy
{
    public static class PrefixEvaluator
    {
        /// <summary>
        /// Validates if the Resource string is a subset of the target resource
        /// </summary>
        /// <param name="prefix">Resource string extracted from Role</param>
        /// <param name="target">Target Resource for Role to validate</param>
        /// <returns>true if resource subset matches</returns>
        public static bool IsPrefixOf(string prefix, string target)
        {
            if (prefix.EndsWith('*'))
            {
                return target.StartsWith(prefix.Substring(0, prefix.Length - 1));
            }
            // Without a wildcard, only an exact, case-sensitive match counts.
            return String.Equals(prefix, target, StringComparison.Ordinal);
        }
    }
}
