/*
 * Marks classes or methods with permission actions to check and selects the "PolicyAuthorize"
 * policy; several may be stacked, each naming its own ResourcePath.
 */
using System;
using Microsoft.AspNetCore.Authorization;

namespace PermissionService
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public class PolicyAuthorizeAttribute : AuthorizeAttribute
    {
        public string[] Actions { get; set; }
        public static readonly string DefaultPolicyName = "PolicyAuthorize";
        public string ResourcePath { get; set; }

        public PolicyAuthorizeAttribute(params string[] actions)
        {
            Policy = DefaultPolicyName;
            Actions = actions;
        }
    }
}
