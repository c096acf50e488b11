/*
 * Reports a tenant's service status change to the OMS client, mapping enable, disable and delete
 * onto ServiceInstanceStatus values. Enable and disable send the routing id from configuration,
 * and delete sends no routing address.
 */
using InsightsProvisioning.Dto;
using InsightsProvisioning.Models;
using InsightsProvisioning.OMS;
using Microsoft.Extensions.Configuration;
using System;
using System.Threading.Tasks;

namespace InsightsProvisioning.Features
{
    public class OmsFeature : IEnableFeature, IDisableFeature, IDeleteFeature
    {
        private readonly IConfiguration configuration;
        private readonly IOmsClient client;

        public OmsFeature(IConfiguration configuration, IOmsClient client)
        {
            this.configuration = configuration;
            this.client = client;
        }

        public async Task DeleteForTenantAsync(TenantInstance tenant)
        {
            await ProcessTenant(tenant, ServiceInstanceStatus.Deleted, null);
        }

        public async Task DisableForTenantAsync(TenantInstance tenant)
        {
            await ProcessTenant(tenant, ServiceInstanceStatus.Disabled, configuration["Oms:routingId"]);
        }

        public async Task EnableForTenantAsync(TenantInstance tenant)
        {
            await ProcessTenant(tenant, ServiceInstanceStatus.Enabled, configuration["Oms:routingId"]);
        }

        /// <summary>
        /// The status is sent as its enum name, e.g. ServiceInstanceStatus.Disabled becomes
        /// "Disabled". routingAddress may be null, as it is for delete.
        /// </summary>
        private async Task ProcessTenant(TenantInstance tenant, ServiceInstanceStatus status, string? routingAddress)
        {
            await client.UpdateServiceStatus(tenant.OrganizationId, tenant.TenantId, tenant.ServiceType, status.ToString(), routingAddress);
        }

        public string GetName()
        {
            return "OMS";
        }
    }
}
