using System;
using System.Threading.Tasks;
using InsightsPortal.AuthZ.Checks;
using InsightsPortal.AuthZ.Portal;

namespace InsightsPortal.CIS
{
    public interface IAuthorizationChecker
    {
        Task<bool> IsOrganizationAdminAsync(
            Guid organizationId,
            Guid userId);
    }
}
