/*
 * Sets or clears the Looker "disabled" flag for every user the permission service lists for a
 * tenant. Enabling clears the flag, and both disabling and deleting set it, so deletion leaves the
 * Looker accounts in place but disabled. All three paths share one private helper that fetches the
 * users and updates them one at a time.
 */
using InsightsProvisioning.Models;
using LookerCommon;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using Permission;
using System.Threading.Tasks;

namespace InsightsProvisioning.Features
{
    /// <summary>
    /// Feature for Looker user management within user provisioning.
    /// </summary>
    public class LookerUserFeature : IEnableFeature, IDeleteFeature, IDisableFeature
    {
        private readonly IHttpsLookerClient _httpsLookerClient;
        private readonly IPermissionClient _permissionClient;
        private readonly ILogger<LookerUserFeature> _log;

        public LookerUserFeature(IHttpsLookerClient httpsLookerClient, IPermissionClient permissionClient, ILogger<LookerUserFeature> log)
        {
            _httpsLookerClient = httpsLookerClient;
            _permissionClient = permissionClient;
            _log = log;
        }

        public string GetName()
        {
            return "LookerUsers";
        }

        public async Task DisableForTenantAsync(TenantInstance tenant)
        {
            await UpdateLookerUsersForTenant(tenant, true);
        }

        public async Task DeleteForTenantAsync(TenantInstance tenant)
        {
            await UpdateLookerUsersForTenant(tenant, true);
        }

        public async Task EnableForTenantAsync(TenantInstance tenant)
        {
            await UpdateLookerUsersForTenant(tenant, false);
        }

        /// <summary>
        /// setDisabled is false for enable and true for disable and delete. Users are updated one
        /// after another, so an exception on any user stops the loop: earlier users keep their new
        /// state and later ones are left unchanged. An empty user list makes no Looker calls.
        /// </summary>
        private async Task UpdateLookerUsersForTenant(TenantInstance tenant, bool setDisabled)
        {
            ICollection<UserDto> users = await _permissionClient.GetUsersAsync(tenant.OrganizationId, tenant.TenantId);

            foreach (var user in users)
            {
                // Update the user's disabled state in Looker
                await _httpsLookerClient.UpdateLookerUserDisabledAsync(user.Id.ToString(), tenant.TenantId.ToString(), setDisabled);
            }
        }
    }
}
