using System;
using LicenseAccountant;
using LicenseResourceManager;

namespace PermissionService.Licensing
{
    /// <summary>
    /// Licence service clients for an organization, calling with the caller's own authorization.
    /// </summary>
    public interface ILicenseClientFactory
    {
        /// <summary>
        /// LicenseChecker passes the incoming request's Authorization header value here unchanged.
        /// </summary>
        ILicenseAccountantClient GetLicenseAccountantClient(Guid organizationId, string authorizationHeader);

        ILicenseResourceManagerClient GetLicenseResourceManangerClient(Guid organizationId, string authorizationHeader);
    }
}
