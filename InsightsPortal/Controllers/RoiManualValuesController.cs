/*
 * Serves an HTTP API for reading and writing per-tenant process and queue metadata, reporting
 * whether that metadata has been set, and managing custom fields for each metadata type. Each
 * action reads the caller's user id from HttpContext.Items and checks a permission with
 * AuthorizationHelper for the account and tenant headers. Most actions then validate the
 * metadataType route value against the MetadataType enum before calling IMetadataHandler. The
 * status code is written to Response.StatusCode, and the body is an InsightsResponseHandler string
 * wrapped in Content, which leaves that status in place. IMemoryCache holds a per-tenant, per-type
 * is-set flag, and successful custom-field writes remove a per-tenant custom-fields entry.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Common.Telemetry;
using InsightsPortal.MetadataContext;
using Microsoft.Extensions.Caching.Memory;

namespace InsightsPortal.Controllers
{
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class RoiManualValuesController : ControllerBase
    {
        /// <summary>
        /// Passed with the requested action to every IsAuthorizedAsync call in this controller;
        /// IsMetadataSet's GetSupportedActionsAsync check does not use it.
        /// </summary>
        private const string PERMISSIONS_PREFIX = "ROI";

        /// <summary>
        /// Shared by all cached entries: each counts as size 1 against the cache's size limit, if
        /// one is configured, and expires one day after it is written, whatever its use.
        /// </summary>
        private static readonly MemoryCacheEntryOptions LongTimeCacheEntryOptions = new MemoryCacheEntryOptions().SetSize(1).SetAbsoluteExpiration(TimeSpan.FromDays(1));

        private readonly AuthorizationHelper _authorizationHelper;
        private readonly IMetadataHandler _metadataHandler;
        private readonly IInsightsTelemetryClient _telemetryClient;
        /// <summary>
        /// Holds the is-set flags under keys built by GetMetadataSetFlagCacheKey, and is the store
        /// the custom-field write actions remove entries from.
        /// </summary>
        private readonly IMemoryCache _cache;

        public RoiManualValuesController(
            IMetadataHandler metadataHandler,
            IMemoryCache cache,
            IInsightsTelemetryClient telemetryClient,
            AuthorizationHelper authorizationHelper)
        {
            _metadataHandler = metadataHandler;
            _telemetryClient = telemetryClient;
            _authorizationHelper = authorizationHelper;
            _cache = cache;
        }

        [HttpGet]
        [ApiExplorerSettings(GroupName = "Portal")]
        [Route("{metadataType}")]
        public async Task<ActionResult> GetMetadataAsync(string metadataType, [FromHeader(Name = "X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] string tenantId)
        {
            // Set earlier in the request pipeline; Guid.Parse on the next line throws if it is
            // missing or not a GUID, before any permission check runs.
            string userId = (string)Request.HttpContext.Items["UserId"];

            // Reading metadata needs the management view action; without it the request stops with
            // 403 and no metadata is read.
            bool hasAccess = await _authorizationHelper.IsAuthorizedAsync(accountId, tenantId, Guid.Parse(userId), "insights:management:view", PERMISSIONS_PREFIX);
            if (!hasAccess)
            {
                Response.StatusCode = StatusCodes.Status403Forbidden;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized));
            }

            ContentResult responseContent = null;
            // TryParse without ignoreCase is case-sensitive, so "ProcessMetadata" passes and
            // "processmetadata" gives 400. Numeric strings also parse, so IsDefined is what
            // rejects a value like "99" that maps to no enum member.
            if (Enum.TryParse(metadataType, out MetadataType mtType) && Enum.IsDefined(mtType))
            {
                // Process and queue entries are read by separate handler calls because they have
                // different entry types.
                switch (mtType)
                {
                    case MetadataType.ProcessMetadata:
                        List<ProcessMetadataEntry> processMetadataEntries = await _metadataHandler.GetProcessMetadataAsync(accountId, tenantId);
                        responseContent = Content(InsightsResponseHandler.BuildClientSuccessResponse(processMetadataEntries));
                        break;
                    case MetadataType.QueueMetadata:
                        List<QueueMetadataEntry> queueMetadataEntries = await _metadataHandler.GetQueueMetadataAsync(accountId, tenantId);
                        responseContent = Content(InsightsResponseHandler.BuildClientSuccessResponse(queueMetadataEntries));
                        break;
                }
                // Set after the switch, so a successful read of either type is returned with 200.
                Response.StatusCode = StatusCodes.Status200OK;
            }
            else
            {
                // Any metadataType that fails the parse or the defined-value check ends here with
                // 400 InvalidMetadataType.
                responseContent = Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InvalidMetadataType));
                Response.StatusCode = StatusCodes.Status400BadRequest;
            }
            return responseContent;
        }

        [HttpPost]
        [ApiExplorerSettings(GroupName = "Portal")]
        [Route("ProcessMetadata")]
        public async Task<ActionResult> SetProcessMetadataAsync([FromBody] List<ProcessMetadataEntry> payload, [FromHeader(Name = "X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] string tenantId)
        {
            string userId = (string)Request.HttpContext.Items["UserId"];
            // The route fixes the metadata type, so no enum parsing is needed; permission
            // checking, validation and the write all happen in SetMetadataAsync, which also sets
            // the status code.
            string response = await SetMetadataAsync(MetadataType.ProcessMetadata, payload, accountId, tenantId, userId);
            return Content(response);
        }

        [HttpPost]
        [ApiExplorerSettings(GroupName = "Portal")]
        [Route("QueueMetadata")]
        public async Task<ActionResult> SetQueueMetadataAsync([FromBody] List<QueueMetadataEntry> payload, [FromHeader(Name = "X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] string tenantId)
        {
            string userId = (string)Request.HttpContext.Items["UserId"];
            string response = await SetMetadataAsync(MetadataType.QueueMetadata, payload, accountId, tenantId, userId);
            return Content(response);
        }

        #region ROI Flag

        [HttpGet]
        [ApiExplorerSettings(GroupName = "Portal")]
        [Route("{metadataType}/IsSet")]
        public async Task<ActionResult> IsMetadataSet(string metadataType, [FromHeader(Name = "X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] string tenantId)
        {
            string userId = (string)Request.HttpContext.Items["UserId"];

            // Unlike the other actions, any one of these four view or edit actions is enough, so a
            // user with only ROI view access can still read the flag.
            IEnumerable<string> allowedActions = await _authorizationHelper.GetSupportedActionsAsync(accountId, tenantId, Guid.Parse(userId), new List<string>() {
                "insights:management:view",
                "insights:management:edit",
                "insights:roi:view",
                "insights:roi:edit"
            });

            // An empty result means the user holds none of the four actions.
            if (allowedActions.ToList().Count == 0)
            {
                Response.StatusCode = StatusCodes.Status403Forbidden;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized));
            }

            if (Enum.TryParse(metadataType, out MetadataType mtType) && Enum.IsDefined(mtType))
            {
                // Keyed per tenant and type, for example tenant "t1" with ProcessMetadata gives
                // "t1_ProcessMetadata_IsSet", so the two types are cached independently.
                string cacheKey = GetMetadataSetFlagCacheKey(tenantId, mtType);
                // On a miss, isSet is false until the handler result replaces it.
                bool isCached = _cache.TryGetValue(cacheKey, out bool isSet);
                if (!isCached)
                {
                    _telemetryClient.TrackTrace($"PortalCache miss. Checking IsMetadataSet on snowflake for {tenantId}: {metadataType}", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);
                    isSet = await _metadataHandler.IsMetadataSetAsync(tenantId, mtType);
                    // Only a true flag is cached. A false result is never stored, so every request
                    // for a tenant whose metadata is not set reaches the handler; once true, the
                    // flag is served from memory for up to a day.
                    if (isSet)
                    {
                        _cache.Set(cacheKey, true, LongTimeCacheEntryOptions);
                    }
                }

                Response.StatusCode = StatusCodes.Status200OK;
                return Content(InsightsResponseHandler.BuildClientSuccessResponse(isSet));
            }

            Response.StatusCode = StatusCodes.Status400BadRequest;
            return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InvalidMetadataType));
        }

        #endregion

        #region Custom Fields

        [HttpGet]
        [ApiExplorerSettings(GroupName = "Portal")]
        [Route("{metadataType}/CustomFields")]
        public async Task<ActionResult> GetCustomFields(string metadataType, [FromHeader(Name = "X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] string tenantId)
        {
            string userId = (string)Request.HttpContext.Items["UserId"];

            bool hasAccess = await _authorizationHelper.IsAuthorizedAsync(accountId, tenantId, Guid.Parse(userId), "insights:management:view", PERMISSIONS_PREFIX);
            if (!hasAccess)
            {
                Response.StatusCode = StatusCodes.Status403Forbidden;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized));
            }

            if (Enum.TryParse(metadataType, out MetadataType mtType) && Enum.IsDefined(mtType))
            {
                // This read goes straight to the handler on every call; it does not consult the
                // cache.
                List<CustomFieldEntry> customFields = await _metadataHandler.GetCustomFieldsAsync(tenantId, mtType);

                Response.StatusCode = StatusCodes.Status200OK;
                return Content(InsightsResponseHandler.BuildClientSuccessResponse(customFields));
            }

            Response.StatusCode = StatusCodes.Status400BadRequest;
            return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InvalidMetadataType));
        }

        [HttpPost]
        [ApiExplorerSettings(GroupName = "Portal")]
        [Route("{metadataType}/CustomFields/Add")]
        public async Task<ActionResult> AddCustomField(string metadataType, [FromBody] CustomFieldEntry payload, [FromHeader(Name = "X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] string tenantId)
        {
            string userId = (string)Request.HttpContext.Items["UserId"];

            // Adding, updating and deleting custom fields all need the management edit action, a
            // stricter check than the view action used for reading them.
            bool hasAccess = await _authorizationHelper.IsAuthorizedAsync(accountId, tenantId, Guid.Parse(userId), "insights:management:edit", PERMISSIONS_PREFIX);
            if (!hasAccess)
            {
                Response.StatusCode = StatusCodes.Status403Forbidden;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized));
            }

            if (Enum.TryParse(metadataType, out MetadataType mtType) && Enum.IsDefined(mtType))
            {
                // The handler reports success as a bool, and false is turned into 500 rather than
                // a client error.
                bool areCustomFieldsUpdated = await _metadataHandler.InsertCustomFieldAsync(tenantId, mtType, payload);

                if (areCustomFieldsUpdated)
                {
                    // The key holds only the tenant, so a change to either metadata type removes
                    // the same entry.
                    string cacheKey = GetCustomFieldsCacheKey(tenantId);
                    _cache.Remove(cacheKey);

                    // No status is set here, so the response keeps the default 200.
                    return Content(InsightsResponseHandler.BuildClientSuccessResponse(string.Empty));
                }
                else
                {
                    Response.StatusCode = StatusCodes.Status500InternalServerError;
                    return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InternalServerError));
                }
            }

            Response.StatusCode = StatusCodes.Status400BadRequest;
            return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InvalidMetadataType));
        }

        [HttpPost]
        [ApiExplorerSettings(GroupName = "Portal")]
        [Route("{metadataType}/CustomFields/Update")]
        public async Task<ActionResult> UpdateCustomField(string metadataType, [FromBody] CustomFieldEntry payload, [FromHeader(Name = "X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] string tenantId)
        {
            string userId = (string)Request.HttpContext.Items["UserId"];

            bool hasAccess = await _authorizationHelper.IsAuthorizedAsync(accountId, tenantId, Guid.Parse(userId), "insights:management:edit", PERMISSIONS_PREFIX);
            if (!hasAccess)
            {
                Response.StatusCode = StatusCodes.Status403Forbidden;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized));
            }

            if (Enum.TryParse(metadataType, out MetadataType mtType) && Enum.IsDefined(mtType))
            {
                // Same flow as AddCustomField: edit permission, type validation, handler call,
                // then removal of the tenant's custom-fields cache entry on success.
                bool areCustomFieldsUpdated = await _metadataHandler.UpdateCustomFieldAsync(tenantId, mtType, payload);

                if (areCustomFieldsUpdated)
                {
                    string cacheKey = GetCustomFieldsCacheKey(tenantId);
                    _cache.Remove(cacheKey);

                    return Content(InsightsResponseHandler.BuildClientSuccessResponse(string.Empty));
                }
                else
                {
                    Response.StatusCode = StatusCodes.Status500InternalServerError;
                    return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InternalServerError));
                }
            }

            Response.StatusCode = StatusCodes.Status400BadRequest;
            return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InvalidMetadataType));
        }

        [HttpDelete]
        [ApiExplorerSettings(GroupName = "Portal")]
        [Route("{metadataType}/CustomFields/{customFieldId}")]
        public async Task<ActionResult> DeleteCustomField(string metadataType, int customFieldId, [FromHeader(Name = "X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] string tenantId)
        {
            string userId = (string)Request.HttpContext.Items["UserId"];

            bool hasAccess = await _authorizationHelper.IsAuthorizedAsync(accountId, tenantId, Guid.Parse(userId), "insights:management:edit", PERMISSIONS_PREFIX);
            if (!hasAccess)
            {
                Response.StatusCode = StatusCodes.Status403Forbidden;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized));
            }

            if (Enum.TryParse(metadataType, out MetadataType mtType) && Enum.IsDefined(mtType))
            {
                // The field is identified only by the integer route segment together with tenant
                // and type; no request body is read.
                bool areCustomFieldsUpdated = await _metadataHandler.DeleteCustomFieldAsync(tenantId, mtType, customFieldId);

                if (areCustomFieldsUpdated)
                {
                    string cacheKey = GetCustomFieldsCacheKey(tenantId);
                    _cache.Remove(cacheKey);

                    return Content(InsightsResponseHandler.BuildClientSuccessResponse(string.Empty));
                }
                else
                {
                    Response.StatusCode = StatusCodes.Status500InternalServerError;
                    return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InternalServerError));
                }
            }

            Response.StatusCode = StatusCodes.Status400BadRequest;
            return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InvalidMetadataType));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Shared by both POST metadata actions, with T being the entry type for the route. It
        /// writes the status to Response directly and returns only the body text, which the caller
        /// wraps in Content. The order is permission check, payload validation, then the write, so
        /// an unauthorized or invalid payload never reaches UpdateMetadataAsync.
        /// </summary>
        private async Task<string> SetMetadataAsync<T>(MetadataType metadataType, List<T> payload, string accountId, string tenantId, string userId)
        {
            bool hasAccess = await _authorizationHelper.IsAuthorizedAsync(accountId, tenantId, Guid.Parse(userId), "insights:management:edit", PERMISSIONS_PREFIX);
            if (!hasAccess)
            {
                Response.StatusCode = StatusCodes.Status403Forbidden;
                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized);
            }

            // Any exception from validation is recorded in telemetry and reported as 400 with a
            // generic message, so the exception's own text is not returned to the client.
            try
            {
                _metadataHandler.EnsureMetadataPayload(payload, metadataType);
            }
            catch (Exception ex)
            {
                _telemetryClient.TrackException(ex);
                Response.StatusCode = StatusCodes.Status400BadRequest;
                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InvalidUserInput, "The argument is invalid.");
            }

            // Takes the account id as well as the tenant id, whereas the custom-field calls pass
            // only the tenant id.
            bool isMetadataSet = await _metadataHandler.UpdateMetadataAsync(accountId, tenantId, payload, metadataType);
            if (isMetadataSet)
            {
                return InsightsResponseHandler.BuildClientSuccessResponse(string.Empty);
            }
            else
            {
                Response.StatusCode = StatusCodes.Status500InternalServerError;
                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InternalServerError);
            }
        }

        /// <summary>
        /// For example tenant "t1" gives "t1_CustomFields"; there is one key per tenant, shared by
        /// both metadata types.
        /// </summary>
        private string GetCustomFieldsCacheKey(string tenantId)
        {
            return tenantId + "_CustomFields";
        }

        /// <summary>
        /// The enum is concatenated by name, so the key reads "t1_QueueMetadata_IsSet" for tenant
        /// "t1" and queue metadata.
        /// </summary>
        private string GetMetadataSetFlagCacheKey(string tenantId, MetadataType mtType)
        {
            return tenantId + "_" + mtType + "_IsSet";
        }

        #endregion
    }
}
