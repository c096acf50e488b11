/*
 * Serves the landing-page request that returns a user's dashboards grouped into personal, tenant
 * and template folders. GetAsync first sets up the Looker user, then asks the authorization helper
 * which of four dashboard and ROI actions the user holds, and rejects anyone without view rights.
 * It then loads the three folders concurrently through the portal client and marks the dashboards
 * that have an ROI explore. It strips ROI dashboards when neither ROI right applies, and fills
 * owner names from one batched user lookup. The helpers change the shared ClientDashboard lists in
 * place, so their order matters: ROI flags must be set before RemoveRoiDashboards reads them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Telemetry;
using InsightsPortal.Services;
using Looker.RTL;
using LookerCommon;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using PermissionService.Dto;

namespace InsightsPortal.Controllers
{
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class AllDashboardsController : Controller
    {
        private readonly Common.Telemetry.IInsightsTelemetryClient telemetryClient;
        private readonly IPortalLookerClient _portalClient;
        private readonly InsightsPortal.Looker.ApiHelpers apiHelpers;
        private readonly AuthorizationHelper authorizationHelper;
        private readonly InsightsPortal.Services.IStartSnowflakeWarehouse? _startWarehouse;
        /// <summary>
        /// Model name read from configuration; template dashboards whose Id prefix before the first
        /// colon differs from it are dropped in GetAsync.
        /// </summary>
        private readonly string lookerDefaultModel;

        /// <summary>
        /// Folder id passed to the folder query to list template dashboards; being a non-empty
        /// constant, that query never returns null.
        /// </summary>
        private const string LOOKML_FOLDER_ID = "lookml";
        /// <summary>
        /// Owner name given to every template dashboard, since templates are not matched against
        /// the user lookup.
        /// </summary>
        private const string LOOKML_DASHBOARD_OWNER = "UiPath";
        private readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;

        /// <summary>
        /// startWarehouse defaults to null so the controller can be built without that service, in
        /// which case GetAsync skips starting the warehouse.
        /// </summary>
        public AllDashboardsController(Microsoft.Extensions.Configuration.IConfiguration configuration, Common.Telemetry.IInsightsTelemetryClient telemetryClient, IPortalLookerClient portalClient, InsightsPortal.Looker.ApiHelpers apiHelpers, AuthorizationHelper authorizationHelper, InsightsPortal.Services.IStartSnowflakeWarehouse? startWarehouse = null)
        {
            this.telemetryClient = telemetryClient;
            this._portalClient = portalClient;
            this.apiHelpers = apiHelpers;
            this.authorizationHelper = authorizationHelper;
            this.lookerDefaultModel = configuration["Looker:default_model"]; 
            _configuration = configuration;
            _startWarehouse = startWarehouse;
        }

        /// <summary>
        /// Get dashboards from personal, tenant and templates folders
        /// Permissions: user.View AND insights:dashboard:view
        /// Additional permissions returned but not required: insights:dashboard:edit, insights:roi:view, insights:roi:edit
        /// </summary>
        /// <returns> 200 - folders object with lists of Looker dashboards wrapped in ClientDashboard(s) </returns>
        [HttpGet("folders")]
        [ApiExplorerSettings(GroupName = "Portal")]
        public async Task<string> GetAsync([FromHeader(Name = "X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] string tenantId)
        {
            telemetryClient.TrackTrace($"allDashboards/folders: {InsightsCommon.RequestHeaders.XUIPATH_ACCOUNTID}: {accountId}, {InsightsCommon.RequestHeaders.XUIPATH_TENENTID}: {tenantId}", SeverityLevel.Information);
            // Start Snowflake warehouse preemptively to eliminate cold-start
            // warmup delay when dashboard queries execute. (Fire-and-forget)
            // Skip in unit tests where the service is not registered.
            if (_startWarehouse != null)
            {
                // Not awaited: the request goes on while the warehouse starts, and the outcome of
                // this task is not observed here.
                Task.Run(async () => await _startWarehouse.StartWarehouse(tenantId));
            }

            // Step 1: Initialize Looker user
            var lookerUserInfo = await this.apiHelpers.InitializeLookerUser(accountId: accountId, tenantId: tenantId, context: HttpContext, dashboardId: RequestConstants.CreateUserDashboardId);
            // A null result means the user could not be set up; the later steps need its personal
            // and tenant folder ids, so the request ends with a 500 error response.
            if (lookerUserInfo == null)
            {
                telemetryClient.TrackTrace("[AllDashboardsController] Unable to get Looker userInfo", SeverityLevel.Error);
                this.Response.StatusCode = StatusCodes.Status500InternalServerError;
                return apiHelpers.LogAndGetClientErrorResponse(ClientErrorCode.UnableToRetrieveDashboards, "Unable to get Looker userInfo", ControllerContext?.ActionDescriptor?.DisplayName, null, SeverityLevel.Error);
            }

            // Step 2: Check user permissions for read, write, and ROI

            var userId = new Guid(this.Request.HttpContext!.Items["UserId"] as string ?? "");
            // Edit and ROI actions are requested alongside view so one call returns all four
            // rights, though only view is required to proceed.
            var requestedActions = new List<string>
            {
                "insights:dashboard:view",
                "insights:dashboard:edit",
                "insights:roi:view",
                "insights:roi:edit",
            };

            var validActions = await authorizationHelper.GetSupportedActionsAsync(accountId, tenantId, userId, requestedActions);

            var canView = validActions.Contains("insights:dashboard:view");
            var canEdit = validActions.Contains("insights:dashboard:edit");
            // ROI rights count only together with a dashboard right. For example, holding view and
            // roi:edit but not edit gives canRoiView false and canRoiEdit false, so ROI dashboards
            // are removed below.
            var canRoiView = (canView || canEdit) && validActions.Contains("insights:roi:view");
            bool canRoiEdit = canEdit && validActions.Contains("insights:roi:edit");

            // Access depends on the view action alone: a user holding only edit still gets 403
            // here.
            if (!canView)
            {
                telemetryClient.TrackTrace($"Attempted unauthorized landing page access: userId: {lookerUserInfo.UserId}", SeverityLevel.Warning);
                this.Response.StatusCode = StatusCodes.Status403Forbidden;
                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized);
            }

            // Step 3: Fetch dashboards in parallel
            Task<List<ClientDashboard>?> personalDashQuery = canEdit ? GetDashboardsFromFolderAsync(lookerUserInfo.PersonalFolderId! /*guaranteed by step 1*/) : Task.FromResult<List<ClientDashboard>?>(null); //user can only read personal folders if they are a writer
            // All three queries start before any is awaited, so they run concurrently. The
            // personal query is a completed null task for non-editors, and later steps treat that
            // null as an absent folder.
            Task<List<ClientDashboard>?> tenantDashQuery = GetDashboardsFromFolderAsync(lookerUserInfo.TenantFolderId! /*guaranteed by step 1*/);
            Task<List<ClientDashboard>?> templatesDashQuery = GetDashboardsFromFolderAsync(LOOKML_FOLDER_ID);

            // Every query must finish before its result is read and before the lists are changed
            // below.
            await Task.WhenAll(personalDashQuery, tenantDashQuery, templatesDashQuery);

            var personalDash = await personalDashQuery;
            var tenantDash = await tenantDashQuery;
            // Keeps templates whose Id part before the first colon equals the configured model, so
            // an Id such as "m:dash" is kept only when the model is "m". The null-forgiving
            // operator holds because this query uses a non-empty constant folder id.
            var templatesDash = (await templatesDashQuery)!.FindAll((ClientDashboard d) =>
                {
                    var modelName = d.Id!.Split(':');
                    return modelName.Length > 0 && modelName[0] == this.lookerDefaultModel;
                });

            // Step 4: Identify which dashboards have a ROI explore for deciding to show or hide the button. Remove ROI dashboard if user does not have permission
            await Task.WhenAll(
                SetHasRoiExploreAsync(personalDash),
                SetHasRoiExploreAsync(tenantDash),
                Task.Run(() =>
                {
                    // Templates are not inspected through the api helper; the business ROI
                    // template is flagged by its fixed id instead.
                    var roiDash = templatesDash.FirstOrDefault(d => d?.Id == "UiPath-Insights::business_roi");
                    if (roiDash != null)
                        roiDash.HasRoiExplore = true;
                })
            );

            // Removal happens only when both ROI rights are absent. ROI templates are removed by
            // id, and personal and tenant dashboards by the flag set in the previous step.
            if (!canRoiView && !canRoiEdit)
            {
                templatesDash.RemoveAll(d => d.Id == "UiPath-Insights::business_roi");

                await Task.WhenAll(
                    Task.Run(() => RemoveRoiDashboards(personalDash)),
                    Task.Run(() => RemoveRoiDashboards(tenantDash))
                );
            }

            var folders = new LandingPageFolders()
            {
                Personal = personalDash,
                Tenant = tenantDash,
                Templates = templatesDash
            };

            // The setting must be present and parse as a boolean. When it is true, a result with
            // all three folders null or empty becomes a 500 error instead of an empty success.
            if (Boolean.Parse(_configuration["AppSettings:errorOnNoDashboards"]!)) // Possible E2E test flow
            {
                if (folders.Personal == null || folders.Personal.Count == 0)
                {
                    if (folders.Tenant == null || folders.Tenant.Count == 0)
                    {
                        if (folders.Templates == null || folders.Templates.Count == 0)
                        {
                            telemetryClient.TrackTrace($"There are no Personal, Tenant or Templates dashboards. Permissions: canEdit: {canEdit}, canRoiEdit: {canRoiEdit}, canRoiView: {canRoiView}", SeverityLevel.Error);
                            this.Response.StatusCode = StatusCodes.Status500InternalServerError;
                            return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToRetrieveDashboards, "Unable to retrieve dashboards");
                        }
                    }
                }
            }

            // Step 5: Populate usernames
            await SetUserNamesAsync(folders);

            // Owner names are filled before this point, so every returned dashboard has an
            // OwnerName set, possibly empty.
            this.Response.StatusCode = StatusCodes.Status200OK;
            return InsightsResponseHandler.BuildClientSuccessResponse(folders);
        }

        /// <summary>
        /// Returns null for a null or empty folder id and an empty list when the response carries
        /// no dashboards, so callers can tell a missing folder from an empty one. Each returned
        /// dashboard is wrapped with its Id and Title set from it.
        /// </summary>
        private async Task<List<ClientDashboard>?> GetDashboardsFromFolderAsync(string folderId)
        {
            if (folderId.IsNullOrEmpty())
            {
                return null;
            }

            var endpoint = ApiEndpoints.DashboardsInFolder;
            var response = await _portalClient.GetAsync<DashboardList>(endpoint.Invoke(folderId), contentTransformer: ContentTransformers.DashboardsInFolder);

            return response.Result?.Dashboards != null ?
                response.Result.Dashboards.Select(d => new ClientDashboard() { LookerDashboard = d, Id = d.Id, Title = d.Title }).ToList() :
                new List<ClientDashboard>();
        }

        /// <summary>
        /// Starts one task per dashboard, each asking the api helper whether that dashboard has an
        /// ROI explore, and waits for all of them; a null list is ignored.
        /// </summary>
        private async Task SetHasRoiExploreAsync(List<ClientDashboard>? dashboardList)
        {
            if (dashboardList != null)
            {
                var checkDashboardTasks = new List<Task>();
                dashboardList.ForEach(d => checkDashboardTasks.Add(Task.Run(() => d.HasRoiExplore = apiHelpers.HasRoiExplore(d.LookerDashboard))));
                await Task.WhenAll(checkDashboardTasks);
            }
        }

        /// <summary>
        /// Removes, in place, the dashboards that SetHasRoiExploreAsync flagged; a null list stays
        /// null.
        /// </summary>
        private void RemoveRoiDashboards(List<ClientDashboard>? dashboardList)
        {
            dashboardList?.RemoveAll(d => d.HasRoiExplore == true);
        }

        /// <summary>
        /// Template owners are fixed, while personal and tenant owners come from a single user
        /// request keyed by the distinct owner ids of those dashboards.
        /// </summary>
        private async Task SetUserNamesAsync(LandingPageFolders folders)
        {
            //Certified templates will have no owner, statically set UiPath
            if (folders.Templates != null)
            {
                folders.Templates.ForEach(d => d.OwnerName = LOOKML_DASHBOARD_OWNER);
            }

            // Used as a set, because the two folder lists are scanned on separate tasks; only the
            // keys matter, and TryAdd drops repeated owner ids.
            ConcurrentDictionary<string, byte> dashboardUserIds = new ConcurrentDictionary<string, byte>();
            var fetchRequiredTasks = new List<Task>();
            if (folders.Personal != null)
            {
                fetchRequiredTasks.Add(Task.Run(() => folders.Personal.ForEach(d => dashboardUserIds.TryAdd(d!.LookerDashboard!.UserId!, 0))));
            }

            if (folders.Tenant != null)
            {
                fetchRequiredTasks.Add(Task.Run(() => folders.Tenant.ForEach(d => dashboardUserIds.TryAdd(d!.LookerDashboard!.UserId!, 0))));
            }

            await Task.WhenAll(fetchRequiredTasks);

            if (dashboardUserIds.Count > 0) //Do not bother fetching users if no dashboards exist or all templates
            {
                var endpoint = ApiEndpoints.UsersWithId;
                var userResp = await _portalClient.GetAsync<UserList>(endpoint.Invoke(dashboardUserIds.Keys.ToList()), contentTransformer: ContentTransformers.Users);
                Dictionary<string, string>? userIdNames = new Dictionary<string, string>();
                // On failure the error is traced and personal and tenant owner names stay unset,
                // while the response still succeeds.
                if (!userResp.IsSuccess)
                {
                    telemetryClient.TrackTrace("Unable to fetch users. Owner field cannot be populated", SeverityLevel.Error);
                }
                else
                {
                    // Takes the first non-blank of display name, email, last name and first name,
                    // else an empty string. For example, a user with a blank display name and the
                    // email a@b gets a@b.
                    userIdNames = userResp.Result?.Users!.Select(u =>
                    {
                        var name = (!string.IsNullOrWhiteSpace(u.DisplayName) ? u.DisplayName /*First Last*/ :
                            !string.IsNullOrWhiteSpace(u.Email) ? u.Email /*or Email*/ :
                            !string.IsNullOrWhiteSpace(u.LastName) ? u.LastName /*or Last*/ :
                            !string.IsNullOrWhiteSpace(u.FirstName) ? u.FirstName /*or First*/ : string.Empty)!;
                        return Tuple.Create(u.Id!, name);
                    }).ToDictionary(t => t.Item1, t => t.Item2); //User Ids to FirstName LastName pairs

                    await Task.WhenAll(
                        Task.Run(() => PopulateOwnerName(folders.Personal, userIdNames)),
                        Task.Run(() => PopulateOwnerName(folders.Tenant, userIdNames))
                    );
                }
            }
        }

        /// <summary>
        /// Dashboards whose owner is missing from the lookup get an empty name rather than keeping
        /// an unset one.
        /// </summary>
        private void PopulateOwnerName(List<ClientDashboard>? dashboards, Dictionary<string, string>? userIdNames)
        {
            if (dashboards != null)
            {
                dashboards.ForEach(d => d.OwnerName = userIdNames != null && userIdNames.ContainsKey(d.LookerDashboard!.UserId!) ? userIdNames[d.LookerDashboard.UserId!] : string.Empty);
            }
        }


        /// <summary>
        /// Response payload; the JsonProperty attributes fix the lower-case keys personal, tenant
        /// and templates.
        /// </summary>
        public class LandingPageFolders
        {
            [JsonProperty("personal")]
            public List<ClientDashboard>? Personal;

            [JsonProperty("tenant")]
            public List<ClientDashboard>? Tenant;

            [JsonProperty("templates")]
            public List<ClientDashboard>? Templates;
        }

    }
}
