/*
 * Returns which supported actions the calling user may perform in an account and tenant. First,
 * default permissions are populated for the user, using a display name built from the
 * HttpContext.Items values. If the permission service fails with an HTTP error, that status code
 * and message are passed through. Otherwise AuthorizationHelper checks every action in
 * SupportedActions.Actions in one bulk call. A null result becomes 500.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using InsightsPortal.Permission;
using PermissionCommon;

namespace InsightsPortal.Controllers
{
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class SupportedActionsController : Controller
    {
        private readonly AuthorizationHelper _authorizationHelper;
        private readonly PermissionsSetupHelper _adminHelper;

        public SupportedActionsController(
            AuthorizationHelper authorizationHelper,
            PermissionsSetupHelper adminHelper)
        {
            _authorizationHelper = authorizationHelper;
            _adminHelper = adminHelper;
        }

        [HttpGet]
        public async Task<string> GetAsync(
            [FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid accountId,
            [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId)
        {
            // The constructor throws if UserId is missing or not a GUID; the name and email items
            // are only cast.
            var userId = new Guid((string)Request.HttpContext.Items["UserId"]);
            var firstName = (string)Request.HttpContext.Items["FirstName"];
            var lastName = (string)Request.HttpContext.Items["LastName"];
            var email = (string)Request.HttpContext.Items["Email"];

            try
            {
                // Trim removes the separating space when a name part is missing, so a user with
                // only a first name gets that name alone, and one with neither gets an empty
                // string.
                await _adminHelper.PopulateDefaultPermissions(accountId, tenantId, userId, $"{firstName} {lastName}".Trim(), email);
            }
            catch (PermissionService.Exceptions.ExternalHttpException ex)
            {
                // The permission service's own status code is reused for the response instead of a
                // fixed code.
                Response.StatusCode = ex.StatusCode;
                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToDetermineUserPermissions, ex.Message);
            }

            var allSupportedActions = await _authorizationHelper.GetBulkAuthorizationAsync(accountId.ToString(), tenantId.ToString(), userId, SupportedActions.Actions);

            if (allSupportedActions != null)
            {
                Response.StatusCode = StatusCodes.Status200OK;
                return InsightsResponseHandler.BuildClientSuccessResponse(allSupportedActions);
            }
            else
            {
                Response.StatusCode = StatusCodes.Status500InternalServerError;
                return InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.InternalServerError);
            }
        }
    }
}
