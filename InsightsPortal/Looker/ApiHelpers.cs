/*
 * Builds Looker SSO embed URLs for portal users and uses them to create or refresh the matching
 * embed user. GetDashboardEmbedUrlAsync gathers user attributes and asks authorizationHelper which
 * insights actions the user holds. When the dashboard uses an ROI explore, it narrows view and
 * edit to the ROI permissions, then posts SsoEmbedParams through portalClient.
 * SetEmbedUserPermissionsAsync and InitializeLookerUser request that URL, then fetch the Looker
 * user by external id. A tenant's visible custom fields become user attributes, cached in
 * IMemoryCache with a sliding expiry set in the constructor. The remaining helpers cover copy
 * authorization, destination folder choice, and error logging.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Common.Telemetry;
using Common.Util;
using InsightsPortal.MetadataContext;
using LookerCommon;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using OrchestratorCommon.Orchestrator.Services;

namespace InsightsPortal.Looker
{
    /// <summary>
    /// Instance state set in the constructor is shared across calls. This includes the permission
    /// lists, the cache entry options and the configured model names.
    /// </summary>
    public class ApiHelpers
    {
        /// <summary>
        /// Returns a PermissionsUserUnauthorized error response when neither view nor edit survives
        /// the ROI check. Otherwise it returns whatever the embed SSO post returns. With
        /// isUserInitialization true, the ROI lookup and its trace are skipped, so hasRoiExplore
        /// stays false and the dashboard permissions apply unchanged.
        /// </summary>
        public virtual async Task<InsightsResponse<UrlResponse>> GetDashboardEmbedUrlAsync(
            string dashboardId,
            Guid identityUserId,
            EmbedUserInfo userInfo,
            UserSettings userSettings,
            string accountId,
            string tenantId,
            bool isUserInitialization = false,
            string? resource = null
        )
        {
            // The settings language is lowercased and mapped. For example, "pt-BR" becomes "pt-br"
            // and then "pt_BR"; null becomes "en".
            var lookerLocale = GetLookerLocale(userSettings.Language);

            // Both metadata visibility attributes start at "0". SetRoiUserAttributesAsync switches
            // them to "1" and adds the custom field attributes only when ROI attributes are
            // granted.
            var userAttributes = new global::Looker.RTL.StringDictionary<object>
            {
                { EmailLookerAttribute, userInfo.Email },
                { TenantKeyLookerAttribute, tenantId },
                { LocaleLookerAttribute, lookerLocale },
                { ProcessmetadataVisibilityAttribute, "0"},
                { QueuemetadataVisibilityAttribute, "0"},
            };

            // One call fetches all four actions; the Contains checks below split them into flags.
            var supportedActions = await authorizationHelper.GetSupportedActionsAsync(
                accountId,
                tenantId,
                identityUserId,
                new List<string> { "insights:dashboard:view", "insights:dashboard:edit", "insights:roi:view", "insights:roi:edit" });
            var authorizedForView = supportedActions.Contains("insights:dashboard:view");
            var authorizedForEdit = supportedActions.Contains("insights:dashboard:edit");
            // ROI view needs dashboard view or edit plus roi:view; ROI edit needs dashboard edit
            // plus roi:edit. For example, the actions {dashboard:view, roi:edit} give ROIView
            // false (no roi:view) and ROIEdit false (no dashboard:edit).
            var authorizedForROIView = (authorizedForView || authorizedForEdit) && supportedActions.Contains("insights:roi:view");
            var authorizedForROIEdit = authorizedForEdit && supportedActions.Contains("insights:roi:edit");

            var hasRoiExplore = false;
            if (!isUserInitialization)
            {
                // The business ROI dashboard id counts as ROI without a fetch. Other ids are
                // loaded by HasRoiExploreAsync, which also answers true when the lookup fails, so
                // a failed lookup applies the ROI rules.
                var usesRoiDashboard = dashboardId == BUSINESSROI_DASH_ID;
                hasRoiExplore = usesRoiDashboard || await HasRoiExploreAsync(dashboardId);
                telemetryClient.TrackTrace($"dashboardId: {dashboardId}, authorizedForView: {authorizedForView}, authorizedForEdit: {authorizedForEdit}, " +
                    $"authorizedForROIEdit: {authorizedForROIEdit}, authorizedForROIView: {authorizedForROIView}, " +
                    $"hasRoiExplore: {hasRoiExplore}: total added user attributes: {userAttributes.Count}");
            }

            // Overriding view/edit permissions with ROI perms if it is an ROI dashboard,
            // returned action responses will also override edit permissions so behavior is expected.
            if (hasRoiExplore)
            {
                // Dashboard permissions are replaced, not combined. For example, a user with
                // dashboard view and edit but no ROI actions ends with both false and is refused
                // below.
                authorizedForView = authorizedForROIView;
                authorizedForEdit = authorizedForROIEdit;
                await SetRoiUserAttributesAsync(userAttributes, tenantId);
            }
            else if (authorizedForROIEdit)
            {
                // On a non-ROI dashboard the dashboard permissions stay as they are, but an ROI
                // editor still receives the custom field attributes.
                await SetRoiUserAttributesAsync(userAttributes, tenantId);
            }

            // This check runs after the ROI override, so it decides on the effective permissions.
            if (!authorizedForView && !authorizedForEdit)
            {
                telemetryClient.TrackTrace($"Attempted unauthorized dashboard access: userId: {identityUserId}, dashboardId: {dashboardId}", SeverityLevel.Warning);
                return InsightsResponseHandler.ErrorResponse<UrlResponse>((int) ClientErrorCode.PermissionsUserUnauthorized);
            }

            // The external id ties the embed user to both the identity user and the tenant.
            // SetEmbedUserPermissionsAsync rebuilds the same id to look the user up afterwards.
            var externalId = LookerCommon.LookerHelpers.GetExternalUserId(identityUserId.ToString(), tenantId);

            // The target is the configured embed base followed by "/dashboards-next/" and the
            // dashboard id.
            var embedUrl = configuration["Looker:embed_url"] + "/dashboards-next/" + dashboardId;

            var lookerModels = new string[] { lookerDefaultModel };
            // Only the configured integration tenant gets the extra model. If that setting is
            // absent, the key is null and a non-null tenantId never matches.
            if (string.Equals(tenantId, AutomationHubIntegrationTenantKey))
            {
                lookerModels = new string[] { lookerDefaultModel, AutomationHubIntegrationLookerModel };
            }

            // The target URL has GetEmbedUrlQueryParams appended and is then normalized through
            // Uri.AbsoluteUri. Editors get the edit list followed by the view list. Viewers get
            // the view list instance itself.
            var embedParams = new SsoEmbedParams
            {
                TargetUrl = new Uri(QueryHelpers.AddQueryString(embedUrl, GetEmbedUrlQueryParams(userSettings))).AbsoluteUri,
                SessionLength = 30000,
                ForceLogoutLogin = true,
                ExternalUserId = externalId,
                FirstName = userInfo.FirstName,
                LastName = userInfo.LastName,
                Permissions = authorizedForEdit ? EditDashboardPermissions.Concat(ViewDashboardPermissions).ToList() : ViewDashboardPermissions,
                Models = lookerModels,
                ExternalGroupId = tenantId,
                UserAttributes = userAttributes,
                UserTimezone = userSettings.Timezone,
            };

            // Only the permission list is traced, not the user attributes or names.
            telemetryClient.TrackTrace("[embed/sso_url]: " + JsonConvert.SerializeObject(embedParams.Permissions));

            return await portalClient.PostAsync<UrlResponse>(LookerCommon.ApiEndpoints.EmbedSsoUrl, embedParams);
        }

        /// <summary>
        /// Each parameter is added only when its setting is present. For example, with no base URL,
        /// Timezone "UTC" and Theme "dark", the result is {query_timezone: user_timezone, theme:
        /// darkTheme}. The theme comparison is ordinal, so "Dark" adds nothing.
        /// </summary>
        public Dictionary<string, string> GetEmbedUrlQueryParams(UserSettings userSettings)
        {
            var queryParams = new Dictionary<string, string>();

            var cloudPlatformBaseUrl = configuration["CloudPlatform:base_url"];
            if (!string.IsNullOrEmpty(cloudPlatformBaseUrl)) queryParams.Add("embed_domain", cloudPlatformBaseUrl);
            if (!string.IsNullOrEmpty(userSettings.Timezone)) queryParams.Add("query_timezone", "user_timezone");
            if (!string.IsNullOrEmpty(userSettings.Theme) && userSettings.Theme.Equals("dark")) queryParams.Add("theme", "darkTheme");

            return queryParams;
        }

        /// <summary>
        /// Matches on the lowercased value, and both null and unlisted values fall back to "en".
        /// For example, "zh-CN" becomes "zh_CN", "es-MX" becomes "es_ES", and "zh-tw" becomes "en".
        /// </summary>
        private string GetLookerLocale(string? crpaLocale)
        {
            return (crpaLocale?.ToLower()) switch
            {
                DEFAULT_LOOKER_LANGUAGE => DEFAULT_LOOKER_LANGUAGE,
                "ja" => "ja_JP",
                "zh-cn" => "zh_CN",
                "es" or "es-mx" => "es_ES",
                "tr" => "tr_TR",
                "ko" => "ko_KR",
                "pt" or "pt-br" => "pt_BR",
                "de" => "de_DE",
                "fr" => "fr_FR",
                "ru" => "ru_RU",
                _ => DEFAULT_LOOKER_LANGUAGE,
            };
        }

        /// <summary>
        /// Mutates the caller's attribute dictionary: it sets both visibility flags to "1" and then
        /// adds every cached custom field pair. On a cache miss it loads the tenant's custom fields
        /// from metadataHandler and stores the built dictionary. A hit reuses the same dictionary
        /// instance, which is only read here.
        /// </summary>
        private async Task SetRoiUserAttributesAsync(global::Looker.RTL.StringDictionary<object> userAttributes, string tenantId)
        {
            userAttributes[ProcessmetadataVisibilityAttribute] = "1";
            userAttributes[QueuemetadataVisibilityAttribute] = "1";

            // The timing covers the cache lookup and any reload, and is reported in the trace
            // below.
            var timer = Stopwatch.StartNew();

            // The cache key is tenantId plus "_CustomFields", for example "t1_CustomFields". An
            // empty result is cached too, so it is not reloaded until the entry expires.
            if (!cache.TryGetValue(GetCustomFieldsCacheKey(tenantId), out Dictionary<string, string> customFields))
            {
                customFields = new();
                var metadataCustomFields = await metadataHandler.GetAllCustomFieldsAsync(tenantId);
                PopulateCustomFieldsUserAttributes(metadataCustomFields, customFields);

                // The entry has size 1 and a sliding expiry from the constructor, so each read
                // extends its lifetime.
                cache.Set(GetCustomFieldsCacheKey(tenantId), customFields, cacheEntryOptions);
                telemetryClient.TrackTrace($"Refreshed CustomField UserAttributes Cache for {tenantId}.");
            }

            foreach (var (attributeName, attributeValue) in customFields)
            {
                userAttributes.Add(attributeName, attributeValue);
            }

            timer.Stop();
            telemetryClient.TrackTrace($"SetRoiUserAttributesAsync finished in { timer.ElapsedMilliseconds } ms");
        }

        /// <summary>
        /// Keeps only entries whose CustomFieldVisibility parses as true; bool.Parse accepts "true"
        /// in any case and throws on other text. For example, a ProcessMetadata field with id 3 and
        /// name "Cost" adds dynamic_field_3_visibility = "1" and dynamic_field_3_name = "Cost". An
        /// unlisted MetadataType gets no prefix, giving "3_visibility".
        /// </summary>
        private void PopulateCustomFieldsUserAttributes(IEnumerable<CustomFieldEntry> metadataCustomFields, IDictionary<string, string> customFields)
        {
            foreach (var customFieldDbEntity in metadataCustomFields)
            {
                if (bool.Parse(customFieldDbEntity.CustomFieldVisibility))
                {
                    var customFieldKey = customFieldDbEntity.MetadataType switch
                    {
                        "ProcessMetadata" => "dynamic_field_",
                        "QueueMetadata" => "queuemetadata_custom_field_",
                        _ => string.Empty
                    };

                    var customFieldId = customFieldDbEntity.CustomFieldId;
                    var customFieldVisibilityIndex = $"{customFieldKey}{customFieldId}_visibility";
                    var customFieldNameIndex = $"{customFieldKey}{customFieldId}_name";

                    // When an id repeats, the first entry wins and later ones are only traced.
                    // This keeps the Add calls below from hitting an existing key.
                    if (customFields.ContainsKey(customFieldVisibilityIndex) ||
                        customFields.ContainsKey(customFieldNameIndex))
                    {
                        telemetryClient.TrackTrace($"Duplicate custom field Id detected: {customFieldNameIndex}, {customFieldVisibilityIndex}");
                    }
                    else
                    {
                        customFields.Add(customFieldVisibilityIndex, "1");
                        customFields.Add(customFieldNameIndex, customFieldDbEntity.CustomFieldName);
                    }
                }
            }
        }

        private static string GetCustomFieldsCacheKey(string tenantId)
        {
            return tenantId + "_CustomFields";
        }

        /// <summary>
        /// The three values are cast from HttpContext.Items, so they must already be strings there.
        /// </summary>
        public virtual EmbedUserInfo GetEmbedUserInfo(HttpContext context)
        {
            var firstName = (string)context.Items["FirstName"];
            var lastName = (string)context.Items["LastName"];
            var email = (string)context.Items["Email"];

            return new EmbedUserInfo
            {
                FirstName = firstName,
                LastName = lastName,
                Email = email
            };
        }

        /// <summary>
        /// Reads the identity user id from HttpContext.Items as a Guid string. The default
        /// dashboard id marks the embed call as user initialization. Returns null when the embed
        /// user cannot be created or fetched; otherwise it returns the user id and folder ids with
        /// the embed user info.
        /// </summary>
        public virtual async Task<LookerUserInfo?> InitializeLookerUser(
            string accountId,
            string tenantId,
            HttpContext context,
            string dashboardId = CreateUserDashboardId,
            string? timezone = null,
            string language = "en"
        )
        {
            var internalUserId = new Guid((string)context.Items["UserId"]);
            var embedUserInfo = GetEmbedUserInfo(context);

            var newUser = await SetEmbedUserPermissionsAsync(internalUserId, embedUserInfo, new UserSettings { Language = language, Timezone = timezone }, accountId, tenantId, dashboardId);

            if (newUser == null)
            {
                telemetryClient.TrackTrace("GetLookerUserInfo: Unable to create/update user " + LookerCommon.LookerHelpers.GetExternalUserId(internalUserId.ToString(), tenantId), SeverityLevel.Error);
                return null;
            }

            return new LookerUserInfo
            {
                UserId = newUser.Id,
                PersonalFolderId = newUser.PersonalFolderId,
                TenantFolderId = newUser.TenantFolderId,
                EmbedUserInfo = embedUserInfo
            };
        }

        /// <summary>
        /// Personal maps to the personal folder and TenantLevelFolder to the tenant folder. Any
        /// other tab gives an empty string, which CopyToFolderWithIdAsync rejects.
        /// </summary>
        public virtual string GetDestFolderId(LookerCommon.FolderTabId destFolderTabId, LookerUserInfo userInfo)
        {
            if (destFolderTabId == LookerCommon.FolderTabId.Personal)
            {
                return userInfo.PersonalFolderId;
            }
            else if (destFolderTabId == LookerCommon.FolderTabId.TenantLevelFolder)
            {
                return userInfo.TenantFolderId;
            }

            return string.Empty;
        }

        /// <summary>
        /// For example, message "Copy failed" with error text "timeout" gives "Copy failed Failed
        /// with timeout". When both are null the result is empty.
        /// </summary>
        public virtual string ConstructErrorMessageLog(ErrorObject? error, string? message = null)
        {
            return (message ?? string.Empty) + (error != null ? " Failed with " + error.Message : string.Empty);
        }

        /// <summary>
        /// The trace is skipped when the composed text is empty. The client response carries only
        /// the code and errorDetail, never the error object's message.
        /// </summary>
        public virtual string LogAndGetClientErrorResponse(ClientErrorCode code, string? errorDetail = null, string? controllerName = null, ErrorObject? error = null, SeverityLevel level = SeverityLevel.Error)
        {
            var errorLog = ConstructErrorMessageLog(error, errorDetail);

            if (!string.IsNullOrEmpty(errorLog))
            {
                telemetryClient.TrackTrace($"[{controllerName ?? string.Empty}] {errorLog}", level);
            }

            return InsightsResponseHandler.BuildClientErrorResponse(code, errorDetail);
        }

        /// <summary>
        /// Runs the permission lookup and the ROI check concurrently. ROI dashboards need only
        /// roi:edit, and others need dashboard:edit. Because HasRoiExploreAsync answers true on
        /// failure, a failed dashboard lookup requires roi:edit.
        /// </summary>
        public async Task<bool> IsAuthorizedForCopyAsync(string dashboardId, Guid userId, string tenantId, string accountId)
        {
            var authorizedActionsTask = authorizationHelper.GetSupportedActionsAsync(accountId, tenantId, userId, new List<string> { "insights:dashboard:edit", "insights:roi:edit" });

            var usesRoiExploreTask = HasRoiExploreAsync(dashboardId);
            await Task.WhenAll(authorizedActionsTask, usesRoiExploreTask);

            // Both tasks have already completed, so these awaits just unwrap the results.
            var authorizedActions = await authorizedActionsTask;

            var usesRoiExplore = await usesRoiExploreTask;
            var authorizedForCopy = authorizedActions.Contains("insights:dashboard:edit");
            var authorizedForROIEdit = authorizedActions.Contains("insights:roi:edit");

            return usesRoiExplore ? authorizedForROIEdit : authorizedForCopy;
        }

        /// <summary>
        /// Answers true not only for ROI dashboards but also when the dashboard cannot be loaded or
        /// has no body. This makes callers apply the stricter ROI permission rules.
        /// </summary>
        public async Task<bool> HasRoiExploreAsync(string dashboardId)
        {
            var response = await portalClient.GetAsync<Dashboard>(LookerCommon.ApiEndpoints.DashboardWithId(dashboardId));
            if (response.IsSuccess && response.Result != null)
            {
                return HasRoiExplore(response.Result);
            }

            telemetryClient.TrackTrace($"Unable to check dashboard with id {dashboardId} for roi explores. Error: ${response.Error.Message}", SeverityLevel.Error);
            return true;
        }

        /// <summary>
        /// The null-conditional chain makes a null dashboard or a null element list give false.
        /// Otherwise it is true when any element's query view is listed in roiExplores.
        /// </summary>
        public bool HasRoiExplore(Dashboard dash)
        {
            // dashboardElement.ResultMaker.Query.View seems to be the explore name
            return dash?.DashboardElements?.Any(e => roiExplores.Contains(e?.ResultMaker?.Query?.View)) == true;
        }

        /// <summary>
        /// An empty folder id becomes a logged InternalServerError response, or a throw when
        /// throwOnFailure is set, without calling Looker. Otherwise it posts the copy with no
        /// payload under the given access token.
        /// </summary>
        public virtual async Task<InsightsResponse<Dashboard>> CopyToFolderWithIdAsync(string dashboardId, string folderId, string accessToken, bool throwOnFailure = false, string? throwOnFailureReason = null)
        {
            if (string.IsNullOrEmpty(folderId))
            {
                return InsightsResponseHandler.BuildAndLogControllerErrorResponse<Dashboard>(ControllerErrorCode.InternalServerError, "[Copy Dashboard] Invalid copy dest folder id passed: " + folderId, telemetryClient, throwOnFailure, throwOnFailureReason);
            }

            telemetryClient.TrackTrace("[Copy Dashboard] Copy dashboard " + dashboardId + " to folder " + folderId);
            return await portalClient.PostAsync<Dashboard>(LookerCommon.ApiEndpoints.CopyDashboard(dashboardId, folderId), null, accessToken, default, null, throwOnFailure, throwOnFailureReason);
        }

        /// <summary>
        /// Works in three steps, and each returns null after logging on failure. First it builds
        /// the embed URL, treated as initialization only for the create-user dashboard id. Next it
        /// requests that signed URL, which the code treats as creating or updating the embed user.
        /// Finally it fetches the Looker user by the same external id that the embed call used.
        /// </summary>
        public virtual async Task<LookerCommon.User?> SetEmbedUserPermissionsAsync(Guid internalUserId, EmbedUserInfo embedUserInfo, UserSettings userSettings, string accountId, string tenantId, string dashboardId)
        {
            var urlResponse = await GetDashboardEmbedUrlAsync(
                dashboardId,
                internalUserId,
                embedUserInfo,
                userSettings,
                accountId,
                tenantId,
                isUserInitialization: dashboardId == CreateUserDashboardId);

            if (urlResponse?.IsSuccess != true || urlResponse.Result?.Url == null)
            {
                telemetryClient.TrackTrace(ConstructErrorMessageLog(urlResponse?.Error, "Unable to create SSO embed URL for user creation."), SeverityLevel.Error);
                return null;
            }

            var userResult = await portalClient.GetAsync<string>(urlResponse.Result.Url);
            if (!userResult.IsSuccess)
            {
                var errorLog = ConstructErrorMessageLog(userResult.Error, "Embed user creation failed.");
                telemetryClient.TrackTrace(errorLog, SeverityLevel.Error);
                return null;
            }

            var userExternalId = LookerCommon.LookerHelpers.GetExternalUserId(internalUserId.ToString(), tenantId);
            var userResponse = await portalClient.GetAsync<LookerCommon.User>(LookerCommon.ApiEndpoints.UserFromExternalUserId(userExternalId));

            if (!userResponse.IsSuccess || userResponse.Result == null)
            {
                telemetryClient.TrackTrace(ConstructErrorMessageLog(userResponse.Error, "Error getting Looker user"), SeverityLevel.Error);
                return null;
            }

            return userResponse.Result;
        }

        private readonly IConfiguration configuration;
        private readonly IInsightsTelemetryClient telemetryClient;
        private readonly IPortalLookerClient portalClient;
        private readonly IMetadataHandler metadataHandler;
        private readonly IMemoryCache cache;
        private readonly AuthorizationHelper authorizationHelper;
        private readonly IOrchestratorClient orchestratorClient;

        /// <summary>
        /// Shared by every custom field cache entry that this instance writes.
        /// </summary>
        private readonly MemoryCacheEntryOptions cacheEntryOptions;
        /// <summary>
        /// Fallback sliding expiry of 600 seconds when no TTL is configured.
        /// </summary>
        private const int DefaultCacheTTLSeconds = 600;

        private readonly string lookerDefaultModel;

        private const string LocaleLookerAttribute = "locale";
        private const string EmailLookerAttribute = "email";
        private const string TenantKeyLookerAttribute = "tk";

        /// <summary>
        /// Public so other code can use the same attribute names; both are sent as "0" unless ROI
        /// attributes are granted.
        /// </summary>
        public const string ProcessmetadataVisibilityAttribute = "processmetadata_visibility";
        public const string QueuemetadataVisibilityAttribute = "queuemetadata_visibility";

        /// <summary>
        /// Dashboard id treated as ROI without loading the dashboard.
        /// </summary>
        public const string BUSINESSROI_DASH_ID = "UiPath-Insights::business_roi";
        public const string DEFAULT_LOOKER_LANGUAGE = "en";
        /// <summary>
        /// Sentinel dashboard id. When it is passed, SetEmbedUserPermissionsAsync skips the ROI
        /// lookup.
        /// </summary>
        private const string CreateUserDashboardId = "1";
        private readonly string AutomationHubIntegrationTenantKey;
        private readonly string AutomationHubIntegrationLookerModel;

        /// <summary>
        /// Compared against each dashboard element's ResultMaker.Query.View in HasRoiExplore.
        /// </summary>
        private readonly string[] roiExplores = new string[] { "processmanualvalues", "queuemanualvalues" };

        /// <summary>
        /// The constructor may append clear_cache_refresh. Viewers receive this list instance
        /// directly as their embed permissions.
        /// </summary>
        private readonly List<string> ViewDashboardPermissions = new()
        {
            "access_data",
            "see_user_dashboards",
            "download_without_limit",
            "download_with_limit",
            "see_drill_overlay",
            "see_lookml_dashboards",
            "schedule_look_emails",
            "schedule_external_look_emails",
        };

        /// <summary>
        /// Placed before the view permissions for editors; it is never sent on its own.
        /// </summary>
        private readonly List<string> EditDashboardPermissions = new()
        {
           "explore",
           "save_content",
           "create_table_calculations",
           "create_alerts"
        };

        /// <summary>
        /// Reads all configuration up front. The cache TTL comes from Snowflake:cache_TTL_seconds,
        /// falling back to 600 seconds, and int.Parse throws on non-numeric text. The
        /// clear_cache_refresh permission is added only when its feature flag is true and neither
        /// Msi nor ServiceFabric is true. Missing flag values count as false.
        /// </summary>
        public ApiHelpers(IConfiguration configuration, IPortalLookerClient portalClient, IMetadataHandler metadataHandler, IMemoryCache cache, IInsightsTelemetryClient telemetryClient, AuthorizationHelper authorizationHelper, IOrchestratorClient orchestratorClient)
        {
            this.configuration = configuration;
            this.metadataHandler = metadataHandler;
            this.telemetryClient = telemetryClient;
            this.portalClient = portalClient;
            this.authorizationHelper = authorizationHelper;
            this.orchestratorClient = orchestratorClient;
            this.lookerDefaultModel = configuration["Looker:default_model"];
            this.cache = cache;

            int cacheTTLSeconds = configuration != null && configuration["Snowflake:cache_TTL_seconds"] != null
                ? int.Parse(configuration["Snowflake:cache_TTL_seconds"])
                : DefaultCacheTTLSeconds;
            cacheEntryOptions = new MemoryCacheEntryOptions()
                .SetSize(1)
                .SetSlidingExpiration(TimeSpan.FromSeconds(cacheTTLSeconds));

            if (ConfigParser.ToBooleanWithDefault(configuration["FeatureFlags:clearCacheRefreshEnabled"], defaultVal: false) &&
                !ConfigParser.ToBooleanWithDefault(configuration["FeatureManagement:Msi"], defaultVal: false) &&
                !ConfigParser.ToBooleanWithDefault(configuration["FeatureManagement:ServiceFabric"], defaultVal: false))
            {
                ViewDashboardPermissions.Add("clear_cache_refresh");
            }

            // When either integration setting is missing, the value is null and no tenant gets the
            // extra model.
            this.AutomationHubIntegrationTenantKey = configuration["AutomationHubIntegration:tenant"];
            this.AutomationHubIntegrationLookerModel = configuration["AutomationHubIntegration:lookerModel"];
        }
    }

    /// <summary>
    /// Filled by InitializeLookerUser from the fetched Looker user. GetDestFolderId picks one of
    /// its folder ids.
    /// </summary>
    public class LookerUserInfo
    {
        public string UserId;
        public string PersonalFolderId;
        public string TenantFolderId;
        public EmbedUserInfo EmbedUserInfo;
    }

    /// <summary>
    /// Response body of the embed SSO post; SetEmbedUserPermissionsAsync requests Url directly.
    /// </summary>
    public class UrlResponse
    {
        [JsonProperty("url")] public string Url;
    }

    /// <summary>
    /// The JsonProperty attributes give the snake_case names that Newtonsoft serialization writes
    /// for the embed SSO request.
    /// </summary>
    public class SsoEmbedParams
    {
        [JsonProperty("target_url")] public string TargetUrl;
        [JsonProperty("session_length")] public long SessionLength;
        [JsonProperty("force_logout_login")] public bool ForceLogoutLogin;
        [JsonProperty("first_name")] public string FirstName;
        [JsonProperty("last_name")] public string LastName;
        [JsonProperty("external_user_id")] public string ExternalUserId;
        [JsonProperty("permissions")] public List<string> Permissions;
        [JsonProperty("models")] public string[] Models;
        [JsonProperty("external_group_id")] public string ExternalGroupId;
        [JsonProperty("user_timezone")] public string? UserTimezone;
        [JsonProperty("user_attributes")] public global::Looker.RTL.StringDictionary<object>? UserAttributes;
    }

    /// <summary>
    /// Built from the FirstName, LastName and Email entries of HttpContext.Items.
    /// </summary>
    public class EmbedUserInfo
    {
        public string FirstName;
        public string LastName;
        public string Email;
    }

    /// <summary>
    /// Language becomes the locale attribute. Timezone sets user_timezone and the query_timezone
    /// parameter. A Theme of exactly "dark" adds the darkTheme parameter.
    /// </summary>
    public class UserSettings
    {
        public string Language;
        public string? Timezone;
        public string? Theme;
    }
}
