/*
 * Reads and replaces per-tenant custom-field metadata for two object kinds: process
 * (JsonObjectType.ROBOTLOG) and queue (JsonObjectType.QUEUE). Each of the four public actions
 * first calls CheckAuthorization and returns a 403 error body if it fails. Otherwise it hands off
 * to GetMetadata or UpdateMetadata with the object type fixed by its route.
 * JsonCustomFieldsConverter translates between the UI list shape and the handler's shape in both
 * directions. Results are wrapped with Content, so the serialized body is returned as an
 * ActionResult rather than a bare string.
 */
using System.Threading.Tasks;

using Common.Telemetry;

using InsightsPortal.JsonCustomFields;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using System.Collections.Generic;
using Microsoft.AspNetCore.Http;

namespace InsightsPortal.Controllers
{
    /// <summary>
    /// ControllerBase is enough because no views are rendered. Each action's Route is appended to
    /// the base, giving paths such as api/CustomFields/getQueueMetadata.
    /// </summary>
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class CustomFieldsController : ControllerBase
    {
        private readonly AuthorizationHelper _authorizationHelper;
        private readonly IInsightsTelemetryClient _telemetryClient;
        private readonly IJsonCustomFieldsHandler _jsonCustomFieldsHandler;

        public CustomFieldsController(IInsightsTelemetryClient telemetryClient, AuthorizationHelper authorizationHelper,
            IJsonCustomFieldsHandler jsonCustomFieldsHandler)
        {
            this._telemetryClient = telemetryClient;
            this._authorizationHelper = authorizationHelper;
            this._jsonCustomFieldsHandler = jsonCustomFieldsHandler;
        }

        [HttpGet]
        [ApiExplorerSettings(GroupName = "Portal")]
        [Route("getProcessMetadata")]
        public async Task<ActionResult> GetProcessMetadataAsync(string metadataType,
            [FromHeader(Name = HttpHeaders.AccountId)] string accountId,
            [FromHeader(Name = HttpHeaders.TenantId)] string tenantId)
        {
            // Reading metadata requires the same management edit permission as updating it.
            var isAuthorized = await CheckAuthorization(accountId, tenantId);
            if (!isAuthorized)
            {
                Response.StatusCode = 403;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(
                    ClientErrorCode.PermissionsUserUnauthorized));
            }

            // Process metadata is stored under the ROBOTLOG object type.
            return await GetMetadata(tenantId, JsonObjectType.ROBOTLOG);
        }

        [HttpGet]
        [ApiExplorerSettings(GroupName = "Portal")]
        [Route("getQueueMetadata")]
        public async Task<ActionResult> GetQueueMetadataAsync(string metadataType,
            [FromHeader(Name = HttpHeaders.AccountId)] string accountId,
            [FromHeader(Name = HttpHeaders.TenantId)] string tenantId)
        {
            var isAuthorized = await CheckAuthorization(accountId, tenantId);
            if (!isAuthorized)
            {
                Response.StatusCode = 403;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(
                    ClientErrorCode.PermissionsUserUnauthorized));
            }

            // Queue metadata uses the QUEUE object type in both the get and update paths.
            return await GetMetadata(tenantId, JsonObjectType.QUEUE);

        }

        [HttpPost]
        [ApiExplorerSettings(GroupName = "Portal")]
        [Route("updateProcessMetadata")]
        public async Task<ActionResult> UpdateProcessMetadataAsync([FromBody] List<UIJsonObject> payload,
            [FromHeader(Name = HttpHeaders.AccountId)] string accountId,
            [FromHeader(Name = HttpHeaders.TenantId)] string tenantId)
        {
            var isAuthorized = await CheckAuthorization(accountId, tenantId);
            if (!isAuthorized)
            {
                Response.StatusCode = 403;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(
                    ClientErrorCode.PermissionsUserUnauthorized));
            }

            // Updates are written with the same object type that the matching get endpoint reads,
            // so a saved list comes back from it.
            return await UpdateMetadata(payload, tenantId, JsonObjectType.ROBOTLOG);
        }

        [HttpPost]
        [ApiExplorerSettings(GroupName = "Portal")]
        [Route("updateQueueMetadata")]
        public async Task<ActionResult> UpdateQueueMetadataAsync([FromBody] List<UIJsonObject> payload,
            [FromHeader(Name = HttpHeaders.AccountId)] string accountId,
            [FromHeader(Name = HttpHeaders.TenantId)] string tenantId)
        {
            var isAuthorized = await CheckAuthorization(accountId, tenantId);
            if (!isAuthorized)
            {
                Response.StatusCode = 403;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(
                    ClientErrorCode.PermissionsUserUnauthorized));
            }

            return await UpdateMetadata(payload, tenantId, JsonObjectType.QUEUE);
        }

        /// <summary>
        /// The UI payload is converted before the handler is called. Nothing here catches
        /// exceptions, so a failure in the converter or the handler propagates out of the action
        /// instead of producing an error body. The success body wraps an empty string rather than
        /// echoing the saved fields.
        /// </summary>
        private async Task<ActionResult> UpdateMetadata(List<UIJsonObject> payload, string tenantId, JsonObjectType objectType)
        {
            _telemetryClient.TrackTrace($"Update CustomFields for tenant: {tenantId}");

            await _jsonCustomFieldsHandler.UpdateCustomFields(tenantId, JsonCustomFieldsConverter.Convert(payload), objectType);
            
            Response.StatusCode = 200;
            return Content(InsightsResponseHandler.BuildClientSuccessResponse(string.Empty));
        }

        /// <summary>
        /// Fields come back in the handler's form and are converted to the UI shape before being
        /// wrapped in the success response.
        /// </summary>
        private async Task<ActionResult> GetMetadata(string tenantId, JsonObjectType objectType)
        {
            _telemetryClient.TrackTrace($"Get CustomFields for tenant: {tenantId}");

            var customFields = await _jsonCustomFieldsHandler.GetCustomFields(tenantId, objectType);

            Response.StatusCode = 200;
            return Content(InsightsResponseHandler.BuildClientSuccessResponse(JsonCustomFieldsConverter.Convert(customFields)));
        }

        /// <summary>
        /// The user id comes from HttpContext.Items, and a missing or non-GUID value makes the Guid
        /// constructor throw. The check passes only the permission string
        /// "insights:management:edit" and no resource name, unlike the dashboard controllers.
        /// </summary>
        private async Task<bool> CheckAuthorization(string accountId, string tenantId)
        {
            var userId = (string)Request.HttpContext.Items[RequestConstants.UserId];

            return await _authorizationHelper.IsAuthorizedAsync(accountId, tenantId, new System.Guid(userId),
                "insights:management:edit");
        }
    }
}
