/*
 * ASP.NET Core authorization handler that runs every registered permission checker for the actions
 * declared by PolicyAuthorize attributes on the matched endpoint. It builds one resource string
 * per attribute from the organization and tenant headers and the requirement's service type, then
 * asks each checker about each action, failing at the first denial. Endpoints whose attributes
 * declare no actions, or that carry none, succeed without any check.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using Common.Telemetry;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using PermissionService.AuthZ;

namespace PermissionService
{
    public class PolicyAuthorizationHandler : AuthorizationHandler<PolicyResourceRequirement>
    {
        private readonly IEnumerable<IPermissionChecker> _authCheckers;
        private IHttpContextAccessor _httpContextAccessor;
        private IInsightsTelemetryClient _telemetry;

        public PolicyAuthorizationHandler(IHttpContextAccessor httpContextAccessor, IEnumerable<IPermissionChecker> authCheckers, IInsightsTelemetryClient telemetry)
        {
            _httpContextAccessor = httpContextAccessor;
            _authCheckers = authCheckers;
            _telemetry = telemetry;
        }

        protected async override Task HandleRequirementAsync(AuthorizationHandlerContext context, PolicyResourceRequirement resourceRequirement)
        {
            HttpContext httpContext = _httpContextAccessor.HttpContext!;
            Endpoint? endpoint = httpContext.Features.Get<IEndpointFeature>()?.Endpoint;
            IReadOnlyList<PolicyAuthorizeAttribute> attributes = endpoint?.Metadata.GetOrderedMetadata<PolicyAuthorizeAttribute>() ?? Array.Empty<PolicyAuthorizeAttribute>();

            // All over an empty list is true, so a missing endpoint or one without attributes
            // succeeds here.
            if (attributes.All(attribute => attribute.Actions.Length == 0))
            {
                context.Succeed(resourceRequirement);
                return;
            }

            try
            {
                // A missing header or UserId item makes the Guid constructor throw, which the
                // catch turns into a failed requirement.
                Guid organizationId = new(httpContext.Request.Headers["X-UiPath-Internal-AccountId"]!);
                Guid tenantId = new(httpContext.Request.Headers["X-UiPath-Internal-TenantId"]!);
                Guid userId = new((string)httpContext.Items["UserId"]!);
                foreach (PolicyAuthorizeAttribute attribute in attributes)
                {
                    string resource = resourceRequirement.ConstructResource(organizationId, tenantId, string.IsNullOrEmpty(attribute.ResourcePath) ? "*" : attribute.ResourcePath);

                    foreach (string action in attribute.Actions)
                    {
                        // Every checker must grant every action on every attribute's resource; one
                        // false fails the requirement and stops further calls.
                        foreach (IPermissionChecker checker in _authCheckers)
                        {
                            bool isGranted = await checker.IsGrantedAsync(userId, action, resource);
                            if (!isGranted)
                            {
                                _telemetry.TrackTrace($"User '{userId}' is not authorized for '{action}' on '{resource}' as determined by '{checker}'", SeverityLevel.Warning);
                                context.Fail();
                                return;
                            }
                        }
                    }
                }
                
                context.Succeed(resourceRequirement);
            }
            catch (Exception e)
            {
                // Only argument and format errors get the header trace, but every exception fails
                // the requirement and is reported.
                if (e is ArgumentException || e is FormatException)
                {
                    _telemetry.TrackTrace("Missing or malformed headers", SeverityLevel.Error);
                }
                context.Fail();
                _telemetry.TrackException(e);
            }
        }
    }
}
