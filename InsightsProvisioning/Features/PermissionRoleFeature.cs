/*
 * Seeds the default permission roles for a tenant when it is enabled, by passing the tenant's
 * organization id and tenant id to PermissionsSetupHelper. The class has no disable or delete
 * counterpart, so those actions leave roles untouched.
 */
using InsightsProvisioning.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Permission;
using InsightsPortal.Permission;
using System;
using System.Threading.Tasks;

namespace InsightsProvisioning.Features
{
    public class PermissionRoleFeature : IEnableFeature
    {
        private readonly PermissionsSetupHelper _permissionsSetupHelper;
        private readonly ILogger<PermissionRoleFeature> _log;

        public PermissionRoleFeature(PermissionsSetupHelper permissionsSetupHelper, ILogger<PermissionRoleFeature> log)
        {
            _permissionsSetupHelper = permissionsSetupHelper;
            _log = log;
        }

        public async Task EnableForTenantAsync(TenantInstance tenant)
        {
            await _permissionsSetupHelper.PopulateDefaultRoles(tenant.OrganizationId, tenant.TenantId);
        }

        public string GetName()
        {
            return "PermissionRoleFeature";
        }

    }
}
