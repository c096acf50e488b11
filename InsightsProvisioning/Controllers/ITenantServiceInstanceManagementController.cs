/*
 * Contract of the provisioning endpoints. One adds a tenant's service instance and returns its
 * DTO; the other deletes an instance by service type and tenant id, with a delete body.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using InsightsProvisioning.Dto;

namespace InsightsProvisioning.Controllers
{
    public interface ITenantServiceInstanceManagementController
    {
        Task<ActionResult<TenantServiceInstanceDto>> AddTenantServiceInstanceAsync(TenantServiceInstanceCreateDto tenantServiceInstanceCreateDto);

        Task<ActionResult> DeleteTenantServiceInstanceAsync(string serviceType, Guid tenantId, TenantServiceInstanceDeleteDto tenantServiceInstanceDeleteDto);
    }
}
