/*
 * Serves HTTP endpoints that create, read, change the status of, and request deletion of one
 * stored record per tenant for the "insights" service type, using an EF Core context for storage.
 * Each write endpoint first checks the route and body values with the private IsValid helpers and
 * then looks up the record by tenant id. It moves the record to a *_REQUESTED status with PENDING
 * provisioning state and saves it. Only after the save returns does it hand the same tracked
 * entity to the provisioning worker on an unawaited background task, then reply with a DTO built
 * from that entity. Tenant and organization ids are logged and added as tags on the current
 * Activity so traces for the request carry them.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using InsightsProvisioning.Dto;
using InsightsProvisioning.Models;
using InsightsProvisioning.Workers;
using Util.Telemetry;
using Microsoft.EntityFrameworkCore;

namespace InsightsProvisioning.Controllers
{
    /// <summary>
    /// Every action route below is appended to "api", so the resource lives at
    /// "api/tenantserviceinstances"; ApiController turns model-binding failures into automatic 400
    /// responses before an action runs.
    /// </summary>
    [Route("api")]
    [ApiController]
    public class TenantServiceInstanceManagementController : ControllerBase, ITenantServiceInstanceManagementController
    {
        /// <summary>
        /// The only service type accepted, matched case-insensitively by IsValidServiceType, so
        /// "Insights" or "INSIGHTS" pass as well.
        /// </summary>
        public static readonly string SUPPORTED_SERVICE_TYPE = "insights";
        /// <summary>
        /// Entities loaded or added through this context stay tracked by it, and those same
        /// instances are what the handlers pass to the provisioning worker.
        /// </summary>
        private readonly TenantInstanceContext tenantServiceContext;
        /// <summary>
        /// Receives the saved entity after each successful create, status change or delete request;
        /// its call is started with Task.Run and never awaited here.
        /// </summary>
        private readonly IProvisioningWorker provisioningWorker;
        protected readonly ILogger<TenantServiceInstanceManagementController> log;
        /// <summary>
        /// Used only in the catch blocks of the update and delete handlers to record exceptions.
        /// </summary>
        protected readonly ITelemetryClient telemetry;

        public TenantServiceInstanceManagementController(
            TenantInstanceContext tenantServiceContext,
            IProvisioningWorker provisioningWorker,
            ILogger<TenantServiceInstanceManagementController> logger,
            ITelemetryClient telemetry)
        {
            this.tenantServiceContext = tenantServiceContext;
            this.provisioningWorker = provisioningWorker;
            log = logger;
            this.telemetry = telemetry;
        }

        /// <summary>
        /// Create a tenant service instance
        /// </summary>
        /// <param name="tenantServiceInstanceCreateDto"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize]
        [Route("tenantserviceinstances")]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status201Created)]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status503ServiceUnavailable)]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status409Conflict)]
        public async Task<ActionResult<TenantServiceInstanceDto>> AddTenantServiceInstanceAsync([FromBody] TenantServiceInstanceCreateDto tenantServiceInstanceCreateDto)
        {
            log.LogInformation("Starting AddTenantServiceInstanceAsync");

            // Validate inputs. Invalid tenantId or organizationId
            // is a caller mistake. Logged as Warning.
            if (tenantServiceInstanceCreateDto == null)
            {
                // A missing or unparseable body binds to null and gets a bare 400.
                log.LogWarning("AddTenantServiceInstanceAsync - Bad request");
                return BadRequest();
            }

            // The checks short-circuit, so only the first failing helper logs its warning; for
            // example, service type "other" with an empty tenant id logs only the service-type
            // warning.
            if (!IsValidServiceType(tenantServiceInstanceCreateDto.ServiceType) ||
                !IsValidOrganization(tenantServiceInstanceCreateDto.OrganizationId) ||
                !IsValidTenant(tenantServiceInstanceCreateDto.TenantId))
            {
                return BadRequest();
            }

            log.LogInformation($"AddTenantServiceInstanceAsync - Request recieved with parameters (TenantId:{tenantServiceInstanceCreateDto.TenantId}, OrganizationId:{tenantServiceInstanceCreateDto.OrganizationId}, ServiceType:{tenantServiceInstanceCreateDto.ServiceType})");

            // Track tenant and organization ids on telemetry
            log.LogInformation($"AddTenantServiceInstance - tenantId {tenantServiceInstanceCreateDto.TenantId}, organizationId {tenantServiceInstanceCreateDto.OrganizationId}");
            // Tags go on the ambient Activity of this request, so telemetry spans for it can be
            // filtered by tenant and organization.
            Activity.Current.AddTag(TelemetryConstants.TenantId, tenantServiceInstanceCreateDto.TenantId.ToString());
            Activity.Current.AddTag(TelemetryConstants.OrganizationId, tenantServiceInstanceCreateDto.OrganizationId.ToString());

            // Query DB based on Tenant Id
            TenantInstance entry;
            // The query runs synchronously and takes the first matching row, so at most one record
            // per tenant is ever considered.
            TenantInstance existingInstance = tenantServiceContext.TenantInstances.Where(t => t.TenantId == tenantServiceInstanceCreateDto.TenantId).FirstOrDefault();
            if (existingInstance != null)
            {
                // A record in any status other than DELETED, including DISABLED or one still being
                // provisioned, is returned as-is with 201 and nothing is saved or started, so
                // repeating a create is harmless; for example, a DISABLED tenant stays DISABLED.
                if (existingInstance.Status != ServiceInstanceStatus.DELETED)
                {
                    log.LogInformation($"AddTenantServiceInstanceAsync - Tenant {tenantServiceInstanceCreateDto.TenantId} already exists, no update needed");
                    return Created(string.Empty, existingInstance.ToTenantServiceInstanceDto());
                }

                // A deleted record whose provisioning state is FAILED_RECOVERABLE is refused with
                // 409 instead of being re-enabled.
                if (existingInstance.State == ProvisioningStatus.FAILED_RECOVERABLE)
                {
                    log.LogWarning($"AddTenantServiceInstanceAsync - Tenant {tenantServiceInstanceCreateDto.TenantId} is in a failed state and cannot be enabled");
                    return Conflict("Tenant instance is in a failed state and cannot be enabled");
                }

                log.LogInformation($"AddTenantServiceInstanceAsync - Tenant {tenantServiceInstanceCreateDto.TenantId} will be re-enabled");
                // Re-enabling reuses the deleted row, so its CreationTime, ServiceType and
                // OrganizationId are kept; the OrganizationId sent in this request is not applied
                // to it.
                entry = existingInstance;
                entry.Status = ServiceInstanceStatus.ENABLE_REQUESTED;
                entry.State = ProvisioningStatus.PENDING;
                entry.LastUpdatetime = DateTime.UtcNow;
                // Marks the reused entity as modified so SaveChangesAsync writes the new status,
                // state and timestamp.
                tenantServiceContext.Update(entry);
            }
            else
            {
                // First request for this tenant: a new row starts at ENABLE_REQUESTED with PENDING
                // state, and both timestamps come from separate DateTime.UtcNow reads.
                entry = new TenantInstance
                {
                    TenantId = tenantServiceInstanceCreateDto.TenantId,
                    ServiceType = tenantServiceInstanceCreateDto.ServiceType,
                    OrganizationId = tenantServiceInstanceCreateDto.OrganizationId,
                    CreationTime = DateTime.UtcNow,
                    LastUpdatetime = DateTime.UtcNow,
                    Status = ServiceInstanceStatus.ENABLE_REQUESTED,
                    State = ProvisioningStatus.PENDING
                };
                // Add only stages the insert; nothing reaches the database until SaveChangesAsync
                // below.
                tenantServiceContext.Add(entry);
            }

            try
            {
                // The save must finish before the worker is started; if it throws, control jumps
                // to a catch and no provisioning runs for this request.
                await tenantServiceContext.SaveChangesAsync();

                log.LogInformation($"AddTenantServiceInstanceAsync - Executing provisioning worker for tenant {tenantServiceInstanceCreateDto.TenantId}");
                // Note: Background worker is started before response send
                _ = Task.Run(() => provisioningWorker.ExecuteAsync(entry));

                log.LogInformation($"AddTenantServiceInstanceAsync - Provisioning for {tenantServiceInstanceCreateDto.TenantId} has been started");

                // The DTO is built from the entity values just saved, ENABLE_REQUESTED and
                // PENDING.
                var responseDto = entry.ToTenantServiceInstanceDto();
                log.LogInformation($"AddTenantServiceInstanceAsync - Responding with 200 OK and {responseDto}");
                // Both the new-record and re-enable paths answer 201 with an empty location.
                return Created(string.Empty, responseDto);
            }
            catch (DbUpdateConcurrencyException x)
            {
                // A concurrency conflict during save is mapped to 503 rather than 500.
                log.LogError(x, $"AddTenantServiceInstanceAsync - Failed to update DB");
                return StatusCode(StatusCodes.Status503ServiceUnavailable);
            }
            catch (Exception x)
            {
                // Any other failure, including from the save or from building the DTO, becomes a
                // bare 500.
                log.LogError(x, $"AddTenantServiceInstanceAsync - An unkown exception occured");
                return StatusCode(StatusCodes.Status500InternalServerError);
            }
        }

        /// <summary>
        /// Get a tenant service instance
        /// </summary>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        [HttpGet]
        [Authorize]
        [Route("tenantserviceinstances/{serviceType}/{tenantId}")]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status400BadRequest)]
        public async Task<ActionResult<TenantServiceInstanceDto>> GetTenantServiceInstanceAsync([FromRoute] string serviceType, [FromRoute] Guid tenantId)
        {
            log.LogInformation("Starting GetTenantServiceInstanceAsync");

            // Validate inputs. Invalid tenantId or serviceType
            // is a caller mistake. Logged as Warning.
            if(!IsValidServiceType(serviceType) || !IsValidTenant(tenantId))
            {
                return BadRequest();
            }

            // Track tenant and organization ids on telemetry and logs
            log.LogInformation("GetTenantServiceInstance - tenantId " + tenantId);
            Activity.Current.AddTag(TelemetryConstants.TenantId, tenantId.ToString());

            // Query DB based on Tenant Id
            TenantInstance entry = tenantServiceContext.TenantInstances.Where(t => t.TenantId == tenantId).FirstOrDefault();
            // The organization id is only known once the record is found, so it is logged and
            // tagged here rather than with the tenant id.
            if (entry != null)
            {
                log.LogInformation("GetTenantServiceInstance - organizationId " + entry.OrganizationId);
                Activity.Current.AddTag(TelemetryConstants.OrganizationId, entry.OrganizationId.ToString());
                var responseDto = entry.ToTenantServiceInstanceDto();
                log.LogInformation($"GetTenantServiceInstanceAsync - Responding with 200 OK and {responseDto}");
                // Returning the DTO directly is converted to a 200 response carrying it.
                return responseDto;
            }

            log.LogWarning($"GetTenantServiceInstanceAsync - No entry found for tenant {tenantId}");
            // Absence of a record is the only way this action answers 404.
            return NotFound();
        }

        /// <summary>
        /// Update a tenant service instance
        /// </summary>
        /// <param name="serviceType"></param>
        /// <param name="tenantId"></param>
        /// <param name="tenantServiceInstanceUpdateDto"></param>
        /// <returns></returns>
        [HttpPatch]
        [Authorize]
        [Route("tenantserviceinstances/{serviceType}/{tenantId}")]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status503ServiceUnavailable)]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status400BadRequest)]
        public async Task<ActionResult<TenantServiceInstanceDto>> UpdateTenantServiceInstanceAsync([FromRoute] string serviceType, [FromRoute] Guid tenantId, [FromBody] TenantServiceInstanceUpdateDto tenantServiceInstanceUpdateDto)
        {
            log.LogInformation("Starting UpdateTenantServiceInstanceAsync");

            // Validate inputs. Invalid tenantId or serviceType
            // is a caller mistake. Logged as Warning.
            if(!IsValidServiceType(serviceType) || !IsValidTenant(tenantId))
            {
                return BadRequest();
            }

            // Track tenant and organization ids on telemetry
            log.LogInformation($"UpdateTenantServiceInstanceAsync - tenantId {tenantId}");
            Activity.Current.AddTag(TelemetryConstants.TenantId, tenantId.ToString());

            // Unknown is rejected before any database lookup, so an invalid status never costs a
            // query.
            if(tenantServiceInstanceUpdateDto.Status == ServiceInstanceStatus.Unknown)
            {
                log.LogWarning($"UpdateTenantServiceInstanceAsync - Bad request for {tenantId}, cannot set the status to 0");
                return BadRequest();
            }
            
            // Query DB based on Tenant Id
            TenantInstance existingInstance = tenantServiceContext.TenantInstances.Where(t => t.TenantId == tenantId).FirstOrDefault();

            // Unlike create, update never inserts: a tenant with no record gets 404.
            if (existingInstance == null)
            {
                log.LogWarning($"UpdateTenantServiceInstanceAsync - No entry found for tenant {tenantId}");
                return NotFound();
            }
            
            log.LogInformation($"UpdateTenantServiceInstanceAsync - organizationId {existingInstance.OrganizationId}");
            Activity.Current.AddTag(TelemetryConstants.OrganizationId, existingInstance.OrganizationId.ToString());

            // Statuses are compared by name ignoring case, so a stored ENABLED and a requested
            // Enabled count as equal and the call returns early; a stored ENABLE_REQUESTED and a
            // requested Enabled differ by name and fall through.
            if(string.Equals(existingInstance.Status.ToString(), tenantServiceInstanceUpdateDto.Status.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                log.LogWarning($"UpdateTenantServiceInstanceAsync - Tenant {tenantId} Status is already {existingInstance.Status} and cannot be updated");
                // The no-change answer is a 200 with an empty body, not the DTO the other success
                // path returns.
                return Ok();
            }

            // Only RUNNING blocks an update; PENDING or failed states go on and are overwritten
            // below.
            if(existingInstance.State == ProvisioningStatus.RUNNING)
            {
                log.LogWarning($"UpdateTenantServiceInstanceAsync - Tenant {tenantId} is already being provisioned");
                return Conflict("Tenant is being provisioned and cannot be updated");
            }

            // Either spelling of enabled, disabled or deleted becomes the matching *_REQUESTED
            // status; any other value, such as a *_REQUESTED value itself, is stored unchanged.
            // For example, Disabled becomes DISABLE_REQUESTED.
            existingInstance.Status = tenantServiceInstanceUpdateDto.Status switch
            {
                ServiceInstanceStatus.Enabled or ServiceInstanceStatus.ENABLED => ServiceInstanceStatus.ENABLE_REQUESTED,
                ServiceInstanceStatus.Disabled or ServiceInstanceStatus.DISABLED => ServiceInstanceStatus.DISABLE_REQUESTED,
                ServiceInstanceStatus.Deleted or ServiceInstanceStatus.DELETED => ServiceInstanceStatus.DELETE_REQUESTED,
                var status => status
            };
            // Resetting to PENDING together with the requested status is what the worker receives
            // as the work to do.
            existingInstance.State = ProvisioningStatus.PENDING;
            existingInstance.LastUpdatetime = DateTime.UtcNow;

            try
            {
                // Update and save sit inside the try so a save failure is caught and the worker
                // below is never started.
                tenantServiceContext.Update(existingInstance);
                await tenantServiceContext.SaveChangesAsync();

                log.LogInformation($"UpdateTenantServiceInstanceAsync - Executing provisioning worker for tenant {tenantId}");
                // Note: Background worker is started before response send
                _ = Task.Run(() => provisioningWorker.ExecuteAsync(existingInstance));

                log.LogInformation($"UpdateTenantServiceInstanceAsync - Background provisioning for {tenantId} has been started");

                var responseDto = existingInstance.ToTenantServiceInstanceDto();
                log.LogInformation($"UpdateTenantServiceInstanceAsync - Responding with 200 OK and {responseDto}");
                // The reply shows the requested status and PENDING state, not the result of
                // provisioning, which continues in the background.
                return responseDto;
            }
            catch (DbUpdateConcurrencyException x)
            {
                log.LogError(x, "UpdateTenantServiceInstanceAsync - Failed to update DB");
                // Update and delete also send the exception to telemetry in addition to logging
                // it.
                telemetry.TrackException(x);
                return StatusCode(StatusCodes.Status503ServiceUnavailable);
            }
            catch (Exception x)
            {
                log.LogError(x, $"UpdateTenantServiceInstanceAsync - An unkown exception occured");
                telemetry.TrackException(x);
                return StatusCode(StatusCodes.Status500InternalServerError);
            }
        }

        /// <summary>
        /// Delete a service instance for tenant
        /// </summary>
        /// <param name="serviceType"></param>
        /// <param name="tenantId"></param>
        /// <param name="tenantServiceInstanceDeleteDto"></param>
        /// <returns></returns>
        [HttpDelete]
        [Authorize]
        [Route("tenantserviceinstances/{serviceType}/{tenantId}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status503ServiceUnavailable)]
        [ProducesResponseType(typeof(TenantServiceInstanceDto), StatusCodes.Status400BadRequest)]
        public async Task<ActionResult> DeleteTenantServiceInstanceAsync([FromRoute] string serviceType, [FromRoute] Guid tenantId, [FromBody] TenantServiceInstanceDeleteDto tenantServiceInstanceDeleteDto)
        {
            log.LogInformation("Starting DeleteTenantServiceInstanceAsync");

            // Validate inputs. Invalid tenantId or serviceType
            // is a caller mistake. Logged as Warning.
            if (!IsValidServiceType(serviceType) || !IsValidTenant(tenantId))
            {
                return BadRequest();
            }

            // Track tenant and organization ids on telemetry
            log.LogInformation("DeleteTenantServiceInstance - tenantId " + tenantId);
            Activity.Current.AddTag(TelemetryConstants.TenantId, tenantId.ToString());

            // Query DB based on Tenant Id
            TenantInstance existingInstance = tenantServiceContext.TenantInstances.Where(t => t.TenantId == tenantId).FirstOrDefault();

            // A delete for an unknown tenant answers 404; nothing is created.
            if (existingInstance == null)
            {
                log.LogWarning($"No entry found for tenant {tenantId}");
                return NotFound();
            }

            // Track tenant and organization ids on telemetry and logs
            log.LogInformation("DeleteTenantServiceInstance - organizationId " + existingInstance.OrganizationId);
            Activity.Current.AddTag(TelemetryConstants.OrganizationId, existingInstance.OrganizationId.ToString());

            // A record already DELETED or DELETE_REQUESTED gets 200 with its current values and no
            // new worker run, so repeating a delete is harmless.
            if (existingInstance.Status == ServiceInstanceStatus.DELETED ||
                existingInstance.Status == ServiceInstanceStatus.DELETE_REQUESTED)
            {
                var responseDto = existingInstance.ToTenantServiceInstanceDto();
                log.LogInformation($"DeleteTenantServiceInstanceAsync - Delete for tenant has already been requested. Responding with {responseDto}");
                return Ok(responseDto);
            }

            try
            {
                // Delete has no RUNNING check, so it sets DELETE_REQUESTED even while a
                // provisioning run is under way.
                existingInstance.Status = ServiceInstanceStatus.DELETE_REQUESTED;
                existingInstance.State = ProvisioningStatus.PENDING;
                existingInstance.LastUpdatetime = DateTime.UtcNow;
                tenantServiceContext.Update(existingInstance);
                // The worker starts only after this save succeeds, as in the other write handlers.
                await tenantServiceContext.SaveChangesAsync();

                log.LogInformation($"DeleteTenantServiceInstanceAsync - Executing provisioning worker for tenant {existingInstance.TenantId}");
                // Note: Background worker is started before response send
                _ = Task.Run(() => provisioningWorker.ExecuteAsync(existingInstance));

                log.LogInformation($"DeleteTenantServiceInstanceAsync - Provisioning for {existingInstance.TenantId} has been started");

                var responseDto = existingInstance.ToTenantServiceInstanceDto();
                log.LogInformation($"DeleteTenantServiceInstanceAsync - Responding with 200 OK and {responseDto}");
                // Unlike create, a delete request answers 200 with the DTO showing
                // DELETE_REQUESTED and PENDING.
                return Ok(responseDto);
            }
            catch (DbUpdateConcurrencyException x)
            {
                // A concurrency conflict on save maps to 503, as in update.
                log.LogError(x, $"DeleteTenantServiceInstanceAsync - Failed to update DB");
                telemetry.TrackException(x);
                return StatusCode(StatusCodes.Status503ServiceUnavailable);
            }
            catch (Exception x)
            {
                log.LogError(x, $"DeleteTenantServiceInstanceAsync - An unkown exception occured");
                telemetry.TrackException(x);
                return StatusCode(StatusCodes.Status500InternalServerError);
            }
        }

        /// <summary>
        /// Guid.Empty is what a body lacking organizationId binds to, so it is treated as missing.
        /// </summary>
        private bool IsValidOrganization(Guid organizationId)
        {
            if (organizationId == Guid.Empty)
            {
                log.LogWarning("IsValidOrganization - Bad request: Missing OrganziationId");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applied to both body and route tenant ids; a route segment of all zeros parses to
        /// Guid.Empty and is rejected here.
        /// </summary>
        private bool IsValidTenant(Guid tenantId)
        {
            if (tenantId == Guid.Empty)
            {
                log.LogWarning("IsValidTenant - Bad request: Missing TenantId");
                return false;
            }
            return true;
        }

        private bool IsValidServiceType(string serviceType)
        {
            // Null and "" are rejected first with their own warning, separate from the
            // unsupported-type warning.
            if(string.IsNullOrEmpty(serviceType))
            {
                log.LogWarning("IsValidServiceType - Bad request: Missing service type");
                return false;
            }

            // Comparing against the constant ignoring case lets any casing of the supported type
            // through, so route and body values need not match its exact case.
            if (!string.Equals(SUPPORTED_SERVICE_TYPE, serviceType, StringComparison.OrdinalIgnoreCase))
            {
                log.LogWarning($"IsValidServiceType - Bad request: Service type {serviceType} is not supported");
                return false;
            }

            return true;
        }
    }
}
