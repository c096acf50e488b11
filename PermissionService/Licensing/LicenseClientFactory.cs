/*
 * Builds licensing API clients bound to one organization and one caller's credentials. Each call
 * checks the Authorization value, takes a fresh HttpClient registered under the licensing client
 * name, sets that value as its default Authorization header, and points the client at the base
 * address, organization id and service route. The HttpRequest overloads only pull the header from
 * the request and defer to the string overloads.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using LicenseAccountant;
using LicenseResourceManager;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Http;
using PermissionService.Exceptions;
using Util.Telemetry;

namespace PermissionService.Licensing
{
    public class LicenseClientFactory : ILicenseClientFactory
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ITelemetryClient _telemetry;
        /// <summary>
        /// Base address and routes are joined with '/', so base B, organization id O and route R
        /// give the address B/O/R.
        /// </summary>
        private string _baseAddress;
        private string _laRoute;
        private string _lrmRoute;

        public LicenseClientFactory(IHttpClientFactory httpClientFactory,
            string baseAddress,
            string licenseAccountantRoute,
            string licenseResourceManangerRoute,
            ITelemetryClient telemetry)
        {
            _httpClientFactory = httpClientFactory;
            _baseAddress = baseAddress;
            _laRoute = licenseAccountantRoute;
            _lrmRoute = licenseResourceManangerRoute;
            _telemetry = telemetry;
        }

        public ILicenseAccountantClient GetLicenseAccountantClient(Guid organizationId, HttpRequest request)
        {
            string authorizationHeader = request.Headers["Authorization"];
            return GetLicenseAccountantClient(organizationId, authorizationHeader);
        }

        /// <summary>
        /// A null or empty header is rejected with a 401 before any HttpClient is created.
        /// </summary>
        public ILicenseAccountantClient GetLicenseAccountantClient(Guid organizationId, string authorizationHeader)
        {
            if (String.IsNullOrEmpty(authorizationHeader))
            {
                _telemetry.TrackTrace("Invalid auth to check licenses", SeverityLevel.Error);
                throw new ExternalHttpException("Invalid auth to check licenses", StatusCodes.Status401Unauthorized);
            }

            // Setting the header on a freshly created client keeps one caller's credentials off
            // clients built for other calls.
            HttpClient httpClient = _httpClientFactory.CreateClient(Constants.LICENSING_CLIENT_NAME);
            // AuthenticationHeaderValue.Parse throws FormatException for a value that is not a
            // valid header, so the caller sees that exception rather than a 401.
            httpClient.DefaultRequestHeaders.Authorization = AuthenticationHeaderValue.Parse(authorizationHeader);

            LicenseAccountantConfiguration config = new LicenseAccountantConfiguration($"{_baseAddress}/{organizationId}/{_laRoute}");
            return new LicenseAccountantClient(config, httpClient)
            {
                ReadResponseAsString = true
            };
        }

        public ILicenseResourceManagerClient GetLicenseResourceManangerClient(Guid organizationId, HttpRequest request)
        {
            string authorizationHeader = request.Headers["Authorization"];
            return GetLicenseResourceManangerClient(organizationId, authorizationHeader);
        }

        /// <summary>
        /// Same steps as GetLicenseAccountantClient, but with the resource manager route and client
        /// types.
        /// </summary>
        public ILicenseResourceManagerClient GetLicenseResourceManangerClient(Guid organizationId, string authorizationHeader)
        {
            if (String.IsNullOrEmpty(authorizationHeader))
            {
                _telemetry.TrackTrace("Invalid auth to check licenses", SeverityLevel.Error);
                throw new ExternalHttpException("Invalid auth to check licenses", StatusCodes.Status401Unauthorized);
            }
            HttpClient httpClient = _httpClientFactory.CreateClient(Constants.LICENSING_CLIENT_NAME);
            httpClient.DefaultRequestHeaders.Authorization = AuthenticationHeaderValue.Parse(authorizationHeader);

            
            LicenseResourceManagerConfiguration config = new LicenseResourceManagerConfiguration($"{_baseAddress}/{organizationId}/{_lrmRoute}");

            return new LicenseResourceManagerClient(config, httpClient)
            {
                ReadResponseAsString = true
            };
        }
    }
}
