/*
 * Decides whether a user is an organization administrator by asking the identity server which of
 * two well-known directory groups the user belongs to. IsOrganizationAdminAsync passes both group
 * ids to GetUserGroupMembershipAsync, which sends one membership query. It then looks for the
 * administrator group's id among the returned groups. Any exception is written to telemetry as an
 * error trace plus the exception and turned into false, so callers see a failed lookup the same
 * way as a non-admin user.
 */
using Common.Telemetry;
using Microsoft.ApplicationInsights.DataContracts;
using UiPath.IdentityServer.Client;

namespace InsightsPortal.CIS;
#pragma warning disable SA1600

public class CisAuthorizationChecker : IAuthorizationChecker
{
    private readonly IIdentityServerApi _identityServerApi;
    private readonly IInsightsTelemetryClient _telemetry;

    private enum OrganizationRole
    {
        Member = 0,
        Administrator = 1,
    }

    private static class WellKnownGroupIds
    {
        // Global admin group
        public static readonly Guid OrgAdminGroupId = new Guid("35551807-06b1-4cda-90a1-2fb84851eee7");

        // Global users group
        public static readonly Guid MemberGroupId = new Guid("CE684F6F-5AF3-4E43-8516-1ADAD6E98FC9");
    }

    /// <summary>
    /// Both ids are sent in the membership request, but only the Administrator entry is checked in
    /// the result.
    /// </summary>
    private static readonly Dictionary<OrganizationRole, Guid> RoleToGroupIdMapping = new()
    {
        { OrganizationRole.Administrator, WellKnownGroupIds.OrgAdminGroupId },
        { OrganizationRole.Member, WellKnownGroupIds.MemberGroupId },
    };

    public CisAuthorizationChecker(IIdentityServerApi identityServerApi, IInsightsTelemetryClient telemetry)
    {
        this._identityServerApi = identityServerApi;
        this._telemetry = telemetry;
    }

    public async Task<bool> IsOrganizationAdminAsync(Guid organizationId, Guid userId)
    {
        try
        {
            // If the response body is null, the null-conditional below yields null, which compares
            // equal to null and gives false.
            var groups = await this.GetUserGroupMembershipAsync(organizationId, userId, RoleToGroupIdMapping.Values);
            // The Guid is turned into its string form and compared without regard to case, so an
            // identifier returned in a different letter case still matches.
            return groups?.FirstOrDefault(g =>
                    g.Identifier.Equals(RoleToGroupIdMapping[OrganizationRole.Administrator].ToString(), StringComparison.OrdinalIgnoreCase)) !=
                null;
        }
        catch (Exception ex)
        {
            this._telemetry.TrackTrace($"Failure while retrieving userId={userId} group membership for organizationId={organizationId}", SeverityLevel.Error);
            this._telemetry.TrackException(ex);
            return false;
        }
    }

    /// <summary>
    /// Sends the user and the group ids as strings and returns the response body as given, which
    /// may be null or list only the groups the user belongs to.
    /// </summary>
    private async Task<IEnumerable<UiPath.IdentityServer.Client.Models.DirectoryGroup>> GetUserGroupMembershipAsync(Guid organizationId, Guid userId, Dictionary<OrganizationRole, Guid>.ValueCollection groupIds)
    {
        var request = new UiPath.IdentityServer.Client.Models.MembershipCommand()
        {
            GroupIds = groupIds.Select(guid => guid.ToString()).ToList(),
            UserId = userId.ToString()
        };

        var response = await this._identityServerApi.Directory.GroupMembershipWithHttpMessagesAsync(organizationId, request);
        return response.Body;
    }
}
