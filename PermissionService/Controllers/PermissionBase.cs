using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Telemetry;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using PermissionService.Directory;
using Model = PermissionService.Model;

namespace PermissionService.Controllers
{
    /// <summary>
    /// Base for controllers that need tenant setup against the shared permissions context.
    /// </summary>
    public class PermissionBase: ControllerBase
    {
        private readonly Model.PermissionsDbContext _context;
        private readonly IInsightsTelemetryClient _telemetry;

        public PermissionBase(Model.PermissionsDbContext context, IInsightsTelemetryClient telemetry)
        {
            _context = context;
            _telemetry = telemetry;
        }

        /// <summary>
        /// This tends to create and load the tenant by provided tenant and organization id
        /// </summary>
        /// <param name="organizationId">The organization id</param>
        /// <param name="tenantId">The tenant id</param>
        protected async Task<Model.Tenant> CreateTenantIfNotExist(Guid organizationId, Guid tenantId)
        {
            //Create the tenant if this is the first encounter with it.
            var tenant = await _context.Tenants.Where(t => t.Id == tenantId).FirstOrDefaultAsync();
            if (tenant == null)
            {
                // An existing tenant is returned as stored, even when its OrganizationId differs
                // from the one passed in.
                tenant = new Model.Tenant() { Id = tenantId, OrganizationId = organizationId };
                _telemetry.TrackTrace($"Creating tenant '{tenantId}' for organization '{organizationId}'", 

                    Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);
                // The new tenant is only tracked here; it is written to the database when the
                // caller saves changes.
                _context.Tenants.Add(tenant);
            }
            return tenant;
        }
    }
}
