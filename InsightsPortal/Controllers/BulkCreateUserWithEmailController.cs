/*
 * Creates a batch of users for a tenant and, when the request body asks for it, emails them. The
 * handler checks the management-edit entitlement, reads the JSON body itself, and hands the users
 * to the user controller, which must answer 201 before anything else happens. For email, it fills
 * per-recipient template data from the orchestrator's tenant name on MSI or from request headers
 * otherwise, and adds inviter details from HttpContext items. It then matches recipients to the
 * created users by id and passes the rest to the email handler. Once users exist, every outcome
 * reports the creation status code.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Telemetry;
using Common.Util;
using InsightsPortal.Email.Handlers;
using InsightsPortal.Email.Models;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OrchestratorCommon.Orchestrator.Services;
using PermissionService.Controllers;
using PermissionService.Dto;
using PermissionService.Exceptions;

namespace InsightsPortal.Controllers
{
    [Route("api/[controller]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class BulkCreateUserWithEmailController : Controller
    {
        private readonly IInsightsTelemetryClient _telemetryClient;
        private readonly IUserController _userController;
        private readonly IEmailServiceHandler _emailServiceHandler;
        private readonly AuthorizationHelper _authorizationHelper;
        private readonly IOrchestratorClient _orchestratorClient;
        private readonly IConfiguration _configuration;

        public BulkCreateUserWithEmailController(
            IInsightsTelemetryClient telemetryClient,
            IOrchestratorClient orchestratorClient,
            IUserController userController,
            IEmailServiceHandler emailServiceHandler,
            AuthorizationHelper authorizationHelper, IConfiguration configuration)
        {
            _telemetryClient = telemetryClient;
            _userController = userController;
            _emailServiceHandler = emailServiceHandler;
            _authorizationHelper= authorizationHelper;
            _orchestratorClient = orchestratorClient;
            _configuration = configuration;
        }

        /// <summary>
        /// Create a bulk user and optional send email
        /// 
        /// Permissions: user.Edit
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="tenantId"></param>
        /// <returns>200</returns>
        [HttpPost]
        [ApiExplorerSettings(GroupName = "Portal")]
        public async Task<IActionResult> CreateUserBulkWithEmailAsync(
            [FromHeader(Name = InsightsCommon.RequestHeaders.XUIPATH_ACCOUNTID)] Guid accountId,
            [FromHeader(Name = InsightsCommon.RequestHeaders.XUIPATH_TENENTID)] Guid tenantId)
        {
            // The caller's id is read from HttpContext.Items as a string and must parse as a Guid.
            var userId = new Guid(this.Request.HttpContext!.Items["UserId"] as string ?? "");

            #region Step 1: Check Permission: user.Edit
            // One entitlement covers both creating users and sending email; there is no separate
            // check for the email step.
            var isAuthorized = await _authorizationHelper.IsAuthorizedAsync(accountId.ToString(), tenantId.ToString(), userId, InsightsEntitlements.INSIGHTS_MANAGEMENT_EDIT);
            if (!isAuthorized)
            {
                Response.StatusCode = StatusCodes.Status403Forbidden;
                _telemetryClient.TrackTrace("[SendEmail] Failed with Permission: User is unauthorized to create users or send email.", SeverityLevel.Error);
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.PermissionsUserUnauthorized));
            }
            #endregion

            #region Step 2: Create Users
            // The body is read as raw text and deserialized with Newtonsoft, so the JsonProperty
            // names on BulkCreateUserWithEmailRequest decide which keys are accepted.
            var requestBody = await new StreamReader(Request.Body).ReadToEndAsync();
            var body = JsonConvert.DeserializeObject<BulkCreateUserWithEmailRequest>(requestBody);
            // A missing body or users array returns 400 before any user is created.
            if (body?.Users == null)
            {
                Response.StatusCode = StatusCodes.Status400BadRequest;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToCreateUsers));
            }
            ActionResult<UserDto[]> createUsersResult;
            try
            {
                createUsersResult = await _userController.BulkCreateUser(accountId, tenantId, body!.Users);
            }
            catch (ExternalHttpException ex)
            {
                _telemetryClient.TrackTrace($"[CreateUsers] Create users failed with externalHttpException message: {ex.Message}, code: {ex.StatusCode}.", SeverityLevel.Error);
                // The external call's status code is passed straight through as this response's
                // status.
                Response.StatusCode = ex.StatusCode;
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToCreateUsers, ex.Message));
            }

            // Any result other than 201 counts as failure; its status (500 when absent) and its
            // value as text go back to the caller.
            var createUsersResponse = (createUsersResult.Result as ObjectResult)!;
            if (createUsersResponse.StatusCode != 201)
            {
                Response.StatusCode = createUsersResponse.StatusCode ?? 500;
                var createUsersError = createUsersResponse.Value!.ToString();
                _telemetryClient.TrackTrace($"[CreateUsers] Create users failed: {createUsersResponse.StatusCode}, {createUsersError}.", SeverityLevel.Error);
                return Content(InsightsResponseHandler.BuildClientErrorResponse(ClientErrorCode.UnableToCreateUsers, createUsersError));
            }

            // Without sendEmail the call ends after creation, returning the 201 from the user
            // controller.
            if (body.SendEmail == null)
            {
                Response.StatusCode = createUsersResponse.StatusCode!.Value;
                return Content(InsightsResponseHandler.BuildClientSuccessResponse(true));
            }
            #endregion

            #region Step 3: Send Email

            // tenantName and accountName in email content
            var isOnPrem = CloudUtils.IsMsi(_configuration) || CloudUtils.IsServiceFabric(_configuration);
            // MSI deployments ask the orchestrator for the tenant name and use it for both
            // tenantName and accountName; the home link is PortalUrl:url followed by /home.
            if (CloudUtils.IsMsi(_configuration))
            {
                try
                {
                    var orchUrl = _orchestratorClient.GetMsiOrchestratorUrl();
                    var tenantName = await _orchestratorClient.GetOrchTenantNameAsync(orchUrl, tenantId);
                    // An empty tenant name skips email entirely but still reports the users as
                    // created.
                    if (string.IsNullOrEmpty(tenantName))
                    {
                        _telemetryClient.TrackTrace($"[SendEmail] Failed to fetch tenant name ('{tenantName}') for tenant id: {tenantId}.", SeverityLevel.Warning);
                        Response.StatusCode = createUsersResponse.StatusCode!.Value;
                        return Content(InsightsResponseHandler.BuildClientSuccessResponse(true));
                    }
                    foreach (var receiver in body.SendEmail!.Recipients)
                    {
                        receiver.DynamicTemplateData["tenantName"] = tenantName;
                        receiver.DynamicTemplateData["accountName"] = tenantName;
                        receiver.DynamicTemplateData["insightsHomePageLink"] = _configuration["PortalUrl:url"] + "/home";
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while fetching the name also skips email and returns success
                    // with the creation status.
                    _telemetryClient.TrackTrace($"[SendEmail] Failed to fetch tenant name. Exception: {ex}", SeverityLevel.Error);
                    Response.StatusCode = createUsersResponse.StatusCode!.Value;
                    return Content(InsightsResponseHandler.BuildClientSuccessResponse(true));
                }
            } 
            else
            {
                // Other deployments take tenant and account names from internal headers, so
                // account a1 and tenant t1 give the link {base_url}/a1/t1/insights_/home.
                string? tenantName = this.Request.Headers["X-UiPath-Internal-TenantName"];
                string? accountName = this.Request.Headers["X-UiPath-Internal-AccountName"];
                foreach (var receiver in body.SendEmail!.Recipients)
                {
                    receiver.DynamicTemplateData["tenantName"] = tenantName;
                    receiver.DynamicTemplateData["accountName"] = accountName;
                    receiver.DynamicTemplateData["insightsHomePageLink"] = $"{_configuration["CloudPlatform:base_url"]}/{accountName}/{tenantName}/insights_/home";
                }
            }
            // inviterEmail and inviterName in email content
            string? inviterEmail = (string?)Request.HttpContext!.Items["Email"]; // e.g. inviteUser@test.com
            // isOnPrem covers both MSI and Service Fabric; only there is the email wrapped in
            // parentheses, and an empty or null email is left as is.
            if (isOnPrem && !String.IsNullOrEmpty(inviterEmail))
            {
                inviterEmail = "(" + inviterEmail + ")"; // e.g. (my.email@customer.com)
            }
            string? inviterFirstName = (string?)Request.HttpContext.Items["FirstName"];
            string? inviterLastName = (string?)Request.HttpContext.Items["LastName"];
            // A missing first or last name leaves only the other after Trim; when both are missing
            // the result is empty and inviterName is not added to the template data.
            var inviterName = (inviterFirstName + " " + inviterLastName).Trim();

            // fill required receiver content
            var createdUsers = createUsersResponse.Value as UserDto[];
            // Created users are keyed by Id so each recipient's UserId can be matched; only users
            // created by this same request can receive mail.
            var createUsersIdDict = createdUsers!.ToDictionary(userDto => userDto.Id, userDto => userDto);
            var notFoundUsers = new List<SendEmailReceiver>();
            foreach(var to in body.SendEmail!.Recipients)
            {
                var userInfo = createUsersIdDict.GetValueOrDefault(to.UserId);
                // Recipients with no matching created user, or whose user has no email, are
                // collected and removed after the loop, because the list cannot change while it is
                // being enumerated.
                if (userInfo == null || String.IsNullOrEmpty(userInfo.Email))
                {
                    _telemetryClient.TrackTrace($"[SendEmail] Fail to find valid Email for receipient (userId: {to.UserId}, userName: {to.ToName}): {to}.", SeverityLevel.Warning);
                    notFoundUsers.Add(to);
                    continue;
                }
                to.ToAddress = userInfo.Email;
                if (!String.IsNullOrEmpty(userInfo.Name))
                {
                    to.ToName = userInfo.Name;
                }
                else
                {
                    to.ToName = userInfo.Email.Split("@")[0];
                }
                to.DynamicTemplateData["recipientName"] = to.ToName;
                to.DynamicTemplateData["inviterEmail"] = inviterEmail;
                if (!String.IsNullOrEmpty(inviterName))
                {
                    to.DynamicTemplateData["inviterName"] = inviterName;
                }
            }

            // if not find user in tenant, remove from email receipients
            foreach(var notFound in notFoundUsers)
            {
                body.SendEmail.Recipients.Remove(notFound);
            }

            // send email
            var emailResponse = await _emailServiceHandler.Handle(body.SendEmail);
            emailResponse.StatusCode = createUsersResponse.StatusCode;
            return emailResponse;
            #endregion
        }
    }

    /// <summary>
    /// Request body: the users to create and an optional email request; a null sendEmail means no
    /// email is sent.
    /// </summary>
    public class BulkCreateUserWithEmailRequest
    {
        [JsonProperty("users")]
        public UserDto[]? Users { get; set; }

        [JsonProperty("sendEmail")]
        public InsightsSendEmailRequest? SendEmail { get; set; }
    }
}
