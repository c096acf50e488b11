/*
 * Checks a role DTO before use: its actions must be non-empty, free of duplicates and all listed
 * in SupportedActions, and its resource must parse as a Resource.
 */
using System;
using System.Linq;
using PermissionCommon;
using PermissionService.Dto;

namespace PermissionService.RolePolicy
{
    public static class RoleValidator
    {
        public static bool IsValid(RoleDto role)
        {
            // Actions are checked first; short-circuiting skips the resource parse when they fail.
            return (IsValidActions(role) && IsValidResource(role));
        }

        public static bool IsValidActions(RoleDto role)
        {
            if (role.Actions == null || role.Actions.Count <= 0) {
                return false;
            }

            // Each action should appear only once in the list
            if (role.Actions.Count != role.Actions.Distinct().Count()) {
                return false;
            }

            // Each action should appear in the supported action list
            if (role.Actions.Any(a => !SupportedActions.Actions.Contains(a)))
            {
                return false;
            }

            return true;
        }

        public static bool IsValidResource(RoleDto role)
        {
            try
            {
                // FromString rejects a '*' anywhere but the last character, and a null resource
                // also throws, so both make the role invalid.
                Resource.FromString(role.Resource);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
