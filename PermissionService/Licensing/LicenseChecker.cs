/*
 * Permission checker that gates the dashboard edit action on a user license. For
 * "insights:dashboard:edit" it takes the organization id from the resource, asks the resource
 * manager whether the organization uses user-based licensing, and only then starts a user session
 * with the accountant and looks for "INS" in the token's "lu" claim; every other action is
 * granted. Both remote calls reuse the Authorization header of the current request. With the
 * useLicenseServer flag false, both checks return true without any remote call.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading.Tasks;
using LicenseAccountant;
using LicenseResourceManager;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using PermissionService.AuthZ;
using PermissionService.Dto;
using PermissionService.Exceptions;
using PermissionService.RolePolicy;
using Util.Telemetry;

namespace PermissionService.Licensing
{
    public class LicenseChecker : IPermissionChecker
    {
        private readonly ILicenseClientFactory _clientFactory;
        private readonly ITelemetryClient _telemetry;
        /// <summary>
        /// Read once at construction; Boolean.Parse throws if the setting is missing or not
        /// true/false, so the checker cannot be built without it.
        /// </summary>
        private readonly bool _useLicenseServer;
        /// <summary>
        /// Captured at construction, so headers are read from the request that was current when the
        /// checker was created.
        /// </summary>
        private readonly HttpContext _context;


        public LicenseChecker(ILicenseClientFactory clientFactory, IConfiguration configuration, ITelemetryClient telemetry, IHttpContextAccessor contextAccessor)
        {
            _clientFactory = clientFactory;
            _telemetry = telemetry;
            _useLicenseServer = Boolean.Parse(configuration["FeatureFlags:useLicenseServer"]);
            _context = contextAccessor?.HttpContext;
        }

        /// <summary>
        /// Organization and tenant are parsed before the action test, so a malformed resource fails
        /// with a 400 even for actions needing no license check.
        /// </summary>
        public async Task<bool> IsGrantedAsync(Guid userId, string action, string resource)
        {
            // Resource is "service/organizationid/tenantid",
            // we dont need actual value of tenant id here
            Guid organization = GetOrgFromResource(resource);
            Guid tenant = GetTenantFromResource(resource);

            // Short-circuit order means the status call is made only for the edit action; when the
            // organization is not on user-based licensing, or the status call failed, the edit is
            // granted.
            if (action == "insights:dashboard:edit" && await HasUserLicensingEnabled(organization))
            {
                return await HasInsightsDesignerLicense(organization, userId);
            }    
            return true;
        }

        /// <summary>
        /// Returns the license result of the first edit action in an organization with user
        /// licensing and skips the remaining actions; if no action triggers that check, including
        /// an empty array, the result is true.
        /// </summary>
        public async Task<bool> IsGrantedAsync(Guid userId, string[] actions, string resource)
        {
            foreach(string action in actions)
            {
                // Resource is "service/organizationid/tenantid",
                // we dont need actual value of tenant id here
                Guid organization = GetOrgFromResource(resource);
                Guid tenant = GetTenantFromResource(resource);

                if (action == "insights:dashboard:edit" && await HasUserLicensingEnabled(organization))
                {
                    return await HasInsightsDesignerLicense(organization, userId);
                }
            }
                return true;
        }

        /// <summary>
        /// Answers each entry in input order, one bool per entry, caching per organization the
        /// licensing status and the user's designer result; e.g. three edit entries for one
        /// organization make one status call and one session call. The status is fetched for every
        /// entry's organization, not only for edit actions.
        /// </summary>
        public async Task<List<bool>> IsGrantedBulkAsync(Guid userId, IList<ActionResource> actionResources)
        {
            List<bool> results = new ();
            // Gets Designer licensing status for user
            Dictionary<Guid,bool> userLicensing = new(); // key is org, val is licensing status
            Dictionary<Guid, Dictionary<Guid, bool>> designerLicensing = new(); // key is org, val is user with designer licensing status

            foreach (ActionResource request in actionResources)
            {
                Guid organization = GetOrgFromResource(request.Resource);
                if (!userLicensing.ContainsKey(organization))
                {
                    userLicensing.Add(organization, await HasUserLicensingEnabled(organization));
                }
                if (request.Action == "insights:dashboard:edit" && userLicensing[organization])
                {
                    if (!designerLicensing.ContainsKey(organization))
                    {
                        designerLicensing[organization] = new();
                    }
                    if (!designerLicensing[organization].ContainsKey(userId))
                    {
                        designerLicensing[organization][userId] = await HasInsightsDesignerLicense(organization, userId);
                    } 
                    results.Add(designerLicensing[organization][userId]);
                    continue;
                }
                results.Add(true);
            }
            return results;
        }

        /// <summary>
        /// Returns false when the resource manager call throws its API exception; other exceptions
        /// propagate to the caller.
        /// </summary>
        private async Task<bool> HasUserLicensingEnabled(Guid organizationId)
        {
            // This is for testing for when license server is not available
            if (!_useLicenseServer)
            {
                return true;
            }
            // Check if Account uses User-based licensing
            try
            {
                ILicenseResourceManagerClient licenseClient = _clientFactory.GetLicenseResourceManangerClient(organizationId, GetAuthHeader());
                UserLicensingStatusDto isUserLicensingEnabled = await licenseClient.GetUserLicensingStatusAsync(organizationId.ToString());
                _telemetry.TrackTrace($"Organization '{organizationId}' User Licensing status is {(isUserLicensingEnabled.Enabled ? "Enabled" : "Disabled")}", SeverityLevel.Information);
                return isUserLicensingEnabled.Enabled;
            }
            catch (LicenseResourceManagerApiException e)
            {
                _telemetry.TrackException(e);
                _telemetry.TrackTrace($"Failed to get user license status for account {organizationId} : {e.Message}", SeverityLevel.Error);
                return false;
            }
        }

        /// <summary>
        /// Starts a user session requesting only the "INS" unit; an empty token or an accountant
        /// API exception yields false.
        /// </summary>
        private async Task<bool> HasInsightsDesignerLicense(Guid organizationId, Guid userId)
        {
            // This is for testing for when license server is not available
            if (!_useLicenseServer)
            {
                return true;
            }

            // Get license token
            try
            {
                ILicenseAccountantClient client = _clientFactory.GetLicenseAccountantClient(organizationId, GetAuthHeader());
                UserLicenseResponse response = await client.StartUserSessionAsync(organizationId.ToString(),
                                                                                  userId.ToString(),
                                                                                  "insights",
                                                                                  new RequestedLicenseUnits { LicenseUnits = new List<string> { "INS" } });

                // Check to see if Token has user designer claim
                if (String.IsNullOrEmpty(response.License_token))
                {
                    _telemetry.TrackTrace($"No license token for user {userId}", SeverityLevel.Information);
                    return false;
                }
                JwtSecurityToken token = new JwtSecurityTokenHandler().ReadJwtToken(response.License_token);

                // Only the first claim of type "lu" is checked, so the user passes only if that
                // claim's value is exactly "INS".
                string designer = token.Claims.FirstOrDefault(c => c.Type.Equals("lu"))?.Value;
                return !String.IsNullOrEmpty(designer) && designer == "INS";
            }
            catch (LicenseAccountantApiException e)
            {
                _telemetry.TrackException(e);
                _telemetry.TrackTrace($"Failed to start license session for user {userId} : {e.Message}", SeverityLevel.Error);
                return false;
            }
        }

        /// <summary>
        /// Segment 1 of the slash-split resource is the organization; any failure, including a '*'
        /// not at the end or too few segments, becomes a 400 ExternalHttpException.
        /// </summary>
        private Guid GetOrgFromResource(string resource)
        {
            try
            {
                return Guid.Parse(RolePolicy.Resource.FromString(resource)[1]);
            }
            catch (Exception e)
            {
                _telemetry.TrackTrace("Resource or oranizationId not properly formatted : " + resource, SeverityLevel.Error);
                _telemetry.TrackException(e);
                throw new ExternalHttpException("Resource not properly formatted", 400);
            }
        }

        /// <summary>
        /// Segment 2 is the tenant; only null, format and out-of-range errors become a 400, so
        /// other exceptions pass through unchanged.
        /// </summary>
        private Guid GetTenantFromResource(string resource)
        {
            try
            {
                return Guid.Parse(RolePolicy.Resource.FromString(resource)[2]);
            }
            catch (Exception e) when(e is ArgumentNullException || e is FormatException || e is ArgumentOutOfRangeException)
            {
                _telemetry.TrackTrace("Resource or oranizationId not properly formatted : " + resource, SeverityLevel.Error);
                _telemetry.TrackException(e);
                throw new ExternalHttpException("Resource not properly formatted", 400);
            }
        }

        /// <summary>
        /// Throws a 401 ExternalHttpException when the request has no or an empty Authorization
        /// header; otherwise returns the header text, with several values joined by commas.
        /// </summary>
        private string GetAuthHeader()
        {
            Microsoft.Extensions.Primitives.StringValues authHeader = this._context.Request.Headers["Authorization"];
            if (String.IsNullOrEmpty(authHeader))
            {
                _telemetry.TrackTrace("No authentication found for LicenseChecker", SeverityLevel.Error);
                throw new ExternalHttpException("Unauthorized", 401);
            }
            return authHeader;
        }
    }
}
