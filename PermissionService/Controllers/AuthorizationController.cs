using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PermissionService.AuthZ;
using PermissionService.Dto;
using PermissionService.Exceptions;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using Util.Telemetry;

namespace PermissionService.Controllers
{
    
    /// <summary>
    /// A request is allowed only if every registered IPermissionChecker grants it. With no checkers
    /// registered, the All checks below yield true.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class AuthorizationController : ControllerBase
    {
        private const string TelemetryResponse = "Response";
        private readonly IEnumerable<IPermissionChecker> _authCheckers;
        private readonly ITelemetryClient _telemetry;

        public AuthorizationController(
            IEnumerable<IPermissionChecker> authCheckers,
            ITelemetryClient telemetryClient)
        {
            _authCheckers = authCheckers;
            _telemetry = telemetryClient;
        }

        /// <summary>
        /// Checks if the user has the action on the provided resource
        /// </summary>
        /// <param name="request">The request object to be used by the API.</param>
        /// <returns>The response object to be used by the API that contains the <see cref="Access"/> flag that indicated wether the user has access or not to the resource.</returns>
        [HttpPost(Name = "UserHasAccess")]
        [ApiExplorerSettings(GroupName="PermissionsJwt")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500)]
        public async Task<ActionResult<AuthorizationResponse>> UserHasAccess([FromBody] AuthorizationRequest request)
        {
            // Checkers run one at a time in registration order. AllAsync stops at the first
            // denial, so later checkers are not queried.
            bool granted = await _authCheckers.ToAsyncEnumerable().AllAsync(async (checker, _) => await checker.IsGrantedAsync(
                request.UserId,
                request.Action,
                request.Resource));

            var response = new AuthorizationResponse
            {
                Resource = request.Resource,
                Action = request.Action,
                Auth = granted ? Access.Allow : Access.Deny
            };
            // The tag is set only when an Activity is current. Outside one, the response is just
            // returned.
            Activity.Current?.AddTag(TelemetryResponse, response);
            _telemetry.LogInformation($"Auth request for user {request.UserId} for {request.Action} is {response.Auth}");
            // The metric name is "Auth" followed by the Access value, so Allow and Deny get
            // separate metrics.
            _telemetry.TrackMetric($"Auth{response.Auth}", 1);

            return response;
        }

        /// <summary>
        /// Checks if the user has the action on the provided resource
        /// </summary>
        /// <param name="serviceType">Which service resource belongs to</param>
        /// <param name="organizationId">The request's target organization id</param>
        /// <param name="tenantId">The request's target tenant id</param>
        /// <param name="request">The request object to be used by the API.</param>
        /// <returns>The response object to be used by the API that contains the <see cref="Access"/> flag that indicated whether the user has access or not to the resource.</returns>
        [HttpPost("tenant/{serviceType}", Name = "TenantUserHasAccess")]
        [ApiExplorerSettings(GroupName="PermissionsJwt")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500)]
        [ProducesResponseType(503)]
        public async Task<ActionResult<AuthorizationResponse>> TenantUserHasAccess(
            [FromRoute] string serviceType,
            [FromHeader(Name = "X-UiPath-Internal-AccountId")] Guid organizationId,
            [FromHeader(Name = "X-UiPath-Internal-TenantId")] Guid tenantId,
            [FromBody] AuthorizationRequest request)
        {
            Activity.Current?.AddTag(TelemetryConstants.TenantId, tenantId);
            Activity.Current?.AddTag(TelemetryConstants.OrganizationId, organizationId);
            // Prefixes the resource with service, organization and tenant, adding a slash only
            // when the resource lacks one. For example, "insights" with "dashboards/1" and with
            // "/dashboards/1" both give "insights/{org}/{tenant}/dashboards/1".
            var constructedResource = $"{serviceType}/{organizationId}/{tenantId}{(request.Resource.StartsWith('/') ? "" : "/")}{request.Resource}";
            bool granted = await _authCheckers.ToAsyncEnumerable().AllAsync(async (checker, _) => await checker.IsGrantedAsync(
                request.UserId,
                request.Action,
                constructedResource));

            var response = new AuthorizationResponse
            {
                Resource = request.Resource,
                Action = request.Action,
                Auth = granted ? Access.Allow : Access.Deny
            };
            Activity.Current?.AddTag(TelemetryResponse, response);
            _telemetry.LogInformation($"Auth request for user {request.UserId} for {request.Action} is {response.Auth}");
            _telemetry.TrackMetric($"Auth{response.Auth}", 1);

            return response;
        }

        /// <summary>
        /// Checks if the user has the action on the provided resource
        /// </summary>
        /// <param name="request">The request object to be used by the API.</param>
        /// <returns>The response object to be used by the API that contains the <see cref="Access"/> flag that indicated wether the user has access or not to the resource.</returns>
        [HttpPost("bulk", Name = "BulkUserHasAccess")]
        [ApiExplorerSettings(GroupName="PermissionsJwt")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500)]
        [ProducesResponseType(503)]
        public async Task<ActionResult<AuthorizationResponse[]>> BulkUserHasAccess([FromBody] BulkAuthorizationRequest request)
        {
            // One list per checker, each expected to hold one result per entry of request.Actions,
            // in the same order.
            List<List<bool>> intermeditateResults = new List<List<bool>>();
            foreach(var checker in _authCheckers)
            {
                intermeditateResults.Add(await checker.IsGrantedBulkAsync(
                    request.UserId,
                    request.Actions));
            }

            bool[] results = new bool[request.Actions.Count];
            for(int i = 0; i < request.Actions.Count; i++)
            {
                // An action is allowed only if every checker allowed it at the same index. A
                // checker list shorter than Actions throws here.
                results[i] = intermeditateResults.Select(l => l[i]).All(b => b);
            }

            if (results.Length != request.Actions.Count)
            {
                _telemetry.TrackTrace($"Failed while Authorizing user '{request.UserId}', could not complete all actions", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Error);
                return StatusCode((int)System.Net.HttpStatusCode.InternalServerError);
            }

            List<AuthorizationResponse> response = new List<AuthorizationResponse>();
            for (int i = 0; i < request.Actions.Count; i++)
            {
                response.Add(new AuthorizationResponse
                {
                    Resource = request.Actions[i].Resource,
                    Action = request.Actions[i].Action,
                    Auth = results[i] ? Access.Allow : Access.Deny
                });
                // The ActionResource is formatted through its ToString.
                _telemetry.LogInformation($"Auth request for user {request.UserId} for {request.Actions[i]} is {response[i].Auth}");
            }
            
            Activity.Current?.AddTag(TelemetryResponse, response);
            // One metric sample per outcome kind, carrying how many actions were allowed and how
            // many denied.
            _telemetry.TrackMetric($"AuthAllow", results.Count(b => b));
            _telemetry.TrackMetric($"AuthDeny", results.Count(b => !b));
            return response.ToArray();
        }
    }
}
