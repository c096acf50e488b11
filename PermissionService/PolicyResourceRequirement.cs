using System;
using Microsoft.AspNetCore.Authorization;

namespace PermissionService
{
    public class PolicyResourceRequirement : IAuthorizationRequirement
    {
        public string ServiceType { get; set; }

        public PolicyResourceRequirement(string serviceType)
        {
            this.ServiceType = serviceType;
        }

        public string ConstructResource(Guid organizationId, Guid tenantId, string resourcePath)
        {
            // With ServiceType "s" and path "a/b", this gives "s/<org>/<tenant>/a/b"; an empty
            // path leaves a trailing slash.
            return $"{this.ServiceType}/{organizationId}/{tenantId}/{resourcePath}";
        }
    }
}
