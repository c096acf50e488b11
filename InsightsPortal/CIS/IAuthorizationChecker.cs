/*
 * Declares an async check of whether a user is an admin of an organization.
 */
using System;
using System.Threading.Tasks;

namespace InsightsPortal.CIS
{
    public interface IAuthorizationChecker
    {
        Task<bool> IsOrganizationAdminAsync(
            Guid organizationId,
            Guid userId);
    }
}
