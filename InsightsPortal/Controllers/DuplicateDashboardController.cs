/*
 * Duplicates a dashboard for the calling user in a fixed order. It prepares the Looker user and
 * its personal folder, resolves the destination folder and checks copy permission. It then logs
 * the user in and rejects a title already used in the destination. Finally it copies the dashboard
 * into a temporary folder, renames it there, moves it to the destination and deletes the temporary
 * folder. Client calls made with throwOnFailure set throw on failure, as does
 * DashboardDuplicationException, and the catch block turns any such exception into a 500 with a
 * copy error. The action returns the JSON body as a string and signals errors only through
 * Response.StatusCode.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using InsightsPortal.Looker;
using LookerCommon;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Diagnostics;

namespace InsightsPortal.Controllers
{
    /// <summary>
    /// API used to duplicate a dashboard for the given looker user.
    /// The dashboard is copied through a temporary folder, renamed and then placed in the destination folder.
    /// </summary>
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class DuplicateDashboardController : Controller
    {
        /// <summary>
        /// Name of the working folder created under the user's personal folder; because the name is
        /// fixed, a folder left from an earlier request collides with it and is deleted and
        /// recreated below.
        /// </summary>
        private const string TEMP_FOLDER_NAME = "TEMP_DO_NOT_SAVE";

        private readonly Common.Telemetry.IInsightsTelemetryClient telemetryClient;
        private readonly IPortalLookerClient _portalLookerClient;
        private readonly Looker.ApiHelpers apiHelpers;
        public DuplicateDashboardController(
            Common.Telemetry.IInsightsTelemetryClient telemetryClient,
            IPortalLookerClient portalLookerClient,
            Looker.ApiHelpers apiHelpers
            )
        {
            _portalLookerClient = portalLookerClient;
            this.telemetryClient = telemetryClient;
            this.apiHelpers = apiHelpers;
        }

        /// <summary>
        /// Given a Looker dashboardId in the request body, duplicates the dashboard for the given looker user.
        /// The duplicated dashboard will be placed in the specified folder and renamed to the provided title.
        /// </summary>
        [HttpPost]
        [ApiExplorerSettings(GroupName = "Portal")]
        public async Task<string> PostAsync([FromBody] DuplicateDashboardRequest payload, [FromHeader(Name = "X-UiPath-Internal-AccountId")] string accountId, [FromHeader(Name = "X-UiPath-Internal-TenantId")] string tenantId)
        {
            telemetryClient.TrackTrace($"[DuplicateDashboard] X-UiPath-Internal-AccountId: {accountId}, X-UiPath-Internal-TenantId: {tenantId}", SeverityLevel.Information);
            // Prepares the Looker user with a fixed dashboard id constant and the requested
            // language, not with the id of the dashboard being copied.
            var lookerUserInfo = await apiHelpers.InitializeLookerUser(accountId, tenantId, this.HttpContext, RequestConstants.CreateUserDashboardId, null, payload.Language);

            // A null user and a user without a personal folder both end here with 500, since the
            // temp folder must be created inside that personal folder.
            if (lookerUserInfo?.PersonalFolderId == null)
            {
                Response.StatusCode = 500;
                return apiHelpers.LogAndGetClientErrorResponse(
                    ClientErrorCode.UnableToCopyDashboard,
                    "Unable to get Looker user's personal folder id",
                    ControllerContext?.ActionDescriptor?.DisplayName,
                    level: SeverityLevel.Error
                );
            }

            // The destination folder is resolved once and used both for the title collision search
            // and for the final move.
            string destFolderId = apiHelpers.GetDestFolderId(payload.DestFolderTabId, lookerUserInfo);

            Guid userId = new Guid((string)Request.HttpContext.Items["UserId"]);

            // check if user has permission to copy dashboard
            bool isAuthorized = await apiHelpers
                .IsAuthorizedForCopyAsync(payload.DashboardId, userId, tenantId, accountId);

            // Permission is checked after the Looker user is prepared but before any login or
            // folder change; a denial returns 403.
            if (!isAuthorized)
            {
                // indicate unauthorized attempt
                telemetryClient.TrackTrace($"Attempted unauthorized dashboard duplication: userId: {userId}", SeverityLevel.Warning);
                Response.StatusCode = StatusCodes.Status403Forbidden;
                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized);
            }

            try
            {
                // Only the access token is kept from the login; the copy, rename and move calls
                // send it, while the search and folder calls do not.
                var userLoginResult = await _portalLookerClient.PostAsync<AccessTokenResponse>(
                                    LookerCommon.ApiEndpoints.LoginUser(lookerUserInfo.UserId), throwOnFailure: true, throwOnFailureReason: "User login failed");

                string userAccessToken = userLoginResult.Result.AccessToken;

                // If dashboard already exists, return with appropriate error.
                var searchResponse = await _portalLookerClient.GetAsync<Dashboard[]>(
                    ApiEndpoints.SearchDashboardByNameAndParent(payload.Title, destFolderId), throwOnFailure: true);

                // string.Equals here is ordinal and case-sensitive, so only an exact title match
                // counts as a collision; for example an existing "Sales" blocks "Sales" but not
                // "sales".
                bool dashboardAlreadyExists = searchResponse.Result
                        .Any(d => string.Equals(d.Title, payload.Title));

                // A collision returns 400 with a name collision code before any folder is created,
                // and is logged only at Verbose level.
                if (dashboardAlreadyExists)
                {
                    Response.StatusCode = (int)System.Net.HttpStatusCode.BadRequest;
                    return apiHelpers.LogAndGetClientErrorResponse(
                        ClientErrorCode.DashboardNameCollision,
                        "Dashboard name collision",
                        ControllerContext?.ActionDescriptor?.DisplayName,
                        level: SeverityLevel.Verbose
                    );
                }

                // Created without throwOnFailure so the error can be inspected: a non-unique name
                // error means the temp folder already exists.
                var createFolderResult = await _portalLookerClient.PostAsync<Folder>(ApiEndpoints.Folders, new Folder()
                {
                    Name = TEMP_FOLDER_NAME,
                    ParentId = lookerUserInfo.PersonalFolderId
                });

                // If creating the folder fails, it probably means that it already exists. In that
                // case search for the folder's id.
                LookerCommon.Folder tempFolder = createFolderResult.Result;
                if (!createFolderResult.IsSuccess || tempFolder == null)
                {
                    // Either of these two error codes is taken to mean the name is already taken
                    // under the personal folder; any other error throws.
                    if (createFolderResult.Error?.ErrorCode == LookerErrorCodes.InvalidNonUniqueValue
                        || createFolderResult.Error?.ErrorCode == LookerErrorCodes.UnableToCreateNotUniqueValue)
                    {
                        var fetchFolderResult = await _portalLookerClient.GetAsync<Folder[]>(ApiEndpoints.SearchFolderByNameAndParent(TEMP_FOLDER_NAME, lookerUserInfo.PersonalFolderId), throwOnFailure: true);

                        var matchingFolders = fetchFolderResult.Result;
                        // Recovery needs exactly one matching folder; with none or several there
                        // is no single id to delete, so the request fails.
                        if (matchingFolders == null || matchingFolders.Length != 1)
                        {
                            throw new DashboardDuplicationException(
                                $"Error retrieving temp folder id with name {TEMP_FOLDER_NAME} for user" +
                                $" {userId} with personal folder {lookerUserInfo.PersonalFolderId}. Num folder matches returned: {matchingFolders?.Length}"
                            );
                        }

                        telemetryClient.TrackTrace($"Temp folder already exists. Attempting to delete and recreate it.", SeverityLevel.Information);
                        // The existing folder is deleted with throwOnFailure set, so a failed
                        // delete stops the request instead of going on to create a second folder
                        // with the same name.
                        await DeleteTempFolderAsync(matchingFolders[0].Id, throwOnFailure: true);
                        var recreateFolderResult = await _portalLookerClient.PostAsync<Folder>(ApiEndpoints.Folders, new Folder()
                        {
                            Name = TEMP_FOLDER_NAME,
                            ParentId = lookerUserInfo.PersonalFolderId
                        },
                        throwOnFailure: true,
                        throwOnFailureReason: $"Failed to re-create temp folder with name {TEMP_FOLDER_NAME} for user" +
                                                                $" {userId} with personal folder {lookerUserInfo.PersonalFolderId} after deletion");
                        // From here tempFolder holds either the folder created first or the
                        // recreated one.
                        tempFolder = recreateFolderResult.Result;
                    }
                    else
                    {
                        throw new DashboardDuplicationException($"Unable to create temp folder. Failed with {createFolderResult.Error.Message}");
                    }
                }

                telemetryClient.TrackTrace($"Temp folder created with id {tempFolder.Id}", SeverityLevel.Verbose);

                // Copy dashboard to the temp folder
                var copyToFolderResult = await apiHelpers.CopyToFolderWithIdAsync(
                    payload.DashboardId,
                    tempFolder.Id,
                    userAccessToken,
                    throwOnFailure: true,
                    throwOnFailureReason: $"Error copying dashboard {payload.DashboardId} to temp folder with id {tempFolder.Id}");

                var copiedDashboard = copyToFolderResult.Result;

                telemetryClient.TrackTrace($"Dashboard {payload.DashboardId} copied to temp folder. New id:  {copiedDashboard.Id}.", SeverityLevel.Verbose);

                // Rename the copied dashboard.
                var renameDashboardResult = await _portalLookerClient.PatchAsync<Dashboard>(
                    ApiEndpoints.DashboardWithId(copiedDashboard.Id),
                    new Dashboard { Id = copiedDashboard.Id, Title = payload.Title, FolderId = tempFolder.Id },
                    userAccessToken,
                    throwOnFailure: true,
                    throwOnFailureReason: $"Error renaming dashboard {copiedDashboard.Id} to name {payload.Title}");
                copiedDashboard = renameDashboardResult.Result;

                telemetryClient.TrackTrace($"Dashboard {copiedDashboard.Id} renamed.", SeverityLevel.Verbose);

                // Move the renamed dashboard to the destination folder.
                var moveDashboardResult = await _portalLookerClient.PatchAsync<Dashboard>(
                    ApiEndpoints.MoveDashboard(copiedDashboard.Id, destFolderId),
                    accessToken: userAccessToken,
                    throwOnFailure: true,
                    throwOnFailureReason: $"Error moving dashboard {copiedDashboard.Id} to folder {destFolderId}");
                var movedDashboard = moveDashboardResult.Result;

                telemetryClient.TrackTrace($"Dashboard {copiedDashboard.Id} moved back to personal folder. New id: {movedDashboard.Id}.", SeverityLevel.Verbose);

                // Cleanup does not throw: a failed delete only writes a Critical trace, and the
                // duplicated dashboard is still returned.
                await DeleteTempFolderAsync(tempFolder.Id, throwOnFailure: false);

                telemetryClient.TrackTrace($"Temp folder with id {tempFolder.Id} deleted", SeverityLevel.Verbose);

                // The response body carries the dashboard as returned by the move call.
                return InsightsResponseHandler.BuildClientSuccessResponse(movedDashboard);
            }
            catch (Exception ex)
            {
                // Any failure inside the try, including a thrown DashboardDuplicationException, is
                // logged as an exception and as an Error trace and answered with 500. The temp
                // folder is not deleted on this path; a leftover folder with the same name is what
                // the delete-and-recreate branch above deals with on a later request.
                telemetryClient.TrackException(ex);

                telemetryClient.TrackTrace($"{ex.Message}", SeverityLevel.Error);

                Response.StatusCode = StatusCodes.Status500InternalServerError;
                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToCopyDashboard);
            }
        }

        /// <summary>
        /// Deletes a folder by id with the given token, null by default. With throwOnFailure false,
        /// a failed delete returns normally after a Critical trace; with true, the client is asked
        /// to throw with deleteFailureDetail as the reason.
        /// </summary>
        private async Task DeleteTempFolderAsync(string folderId, string accessToken = null, bool throwOnFailure = false)
        {
            string deleteFailureDetail = $"Unable to delete temp folder {TEMP_FOLDER_NAME} with id {folderId}";

            var deleteFolderResult = await _portalLookerClient.DeleteAsync<Folder>(ApiEndpoints.FolderWithId(folderId), accessToken: accessToken, throwOnFailureReason: deleteFailureDetail, throwOnFailure: throwOnFailure);
            if (!deleteFolderResult.IsSuccess)
            {
                telemetryClient.TrackTrace(deleteFailureDetail, SeverityLevel.Critical);
            }
        }
    }

    /// <summary>
    /// Thrown for temp folder failures inside PostAsync and caught by its catch block, so the
    /// caller sees a 500 copy error and not this message.
    /// </summary>
    public class DashboardDuplicationException : Exception
    {
        public DashboardDuplicationException(string msg) : base(msg)
        {
        }
    }

    /// <summary>
    /// Request data when duplicating a dashboard for the given looker user
    /// </summary>
    public class DuplicateDashboardRequest
    {
        /// <summary>
        /// Name to rename the duplicated dashboard to
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Id of the dashboard to be duplicated
        /// </summary>
        [JsonProperty("dashboardId")]
        public string DashboardId { get; set; }

        /// <summary>
        /// Folder to place the duplicated dashboard in
        /// </summary>
        [JsonProperty("destFolderTabId")]
        public FolderTabId DestFolderTabId { get; set; }

        /// <summary>
        /// Language code to set on localized resources
        /// </summary>
        [JsonProperty("language")]
        public string Language { get; set; }
    }
}
