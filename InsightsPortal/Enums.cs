/*
 * Defines two error code sets. ClientErrorCode values go into client-facing error responses.
 * ControllerErrorCode values start at 50, so the two ranges can be told apart.
 */
#nullable enable
namespace InsightsPortal
{
    /// <summary>
    /// Members take implicit values from 0 in declaration order, ending at 23. Inserting or
    /// reordering a member shifts every later value that is cast to int. For example, ApiHelpers
    /// casts PermissionsUserUnauthorized, which is at index 12.
    /// </summary>
    public enum ClientErrorCode
    {
        UnknownError,
        InternalServerError,
        UnableToRetrieveDashboards,
        UnableToCreateDashboard,
        DashboardNameCollision,
        UnableToGetEmbedLink,
        LookerUnavailableError,
        UnableToDeleteDashboard,
        UserValidationFailed,
        RequiredUserFieldsMissing,
        UnableToDownloadDashboard,
        DownloadDashboardTimeout,
        PermissionsUserUnauthorized,
        InvalidUserInput,
        InvalidMetadataType,
        UnableToCopyDashboard,
        UnableToSendEmail,
        UnableToRetrieveSmtpSettings,
        UnableToTestSmtpSettings,
        UnableToUpdateSmtpSettings,
        UnableToCreateUsers,
        UnableToFindUserLicense,
        UnableToFindTenant,
        UnableToDetermineUserPermissions
    }

    public enum ControllerErrorCode
    {
        /// <summary>
        /// The explicit 50 makes the following members 51 to 57, so these codes never collide with
        /// ClientErrorCode's 0 to 23.
        /// </summary>
        Looker_BadRequest = 50,
        Looker_NotFound,
        Looker_UnavailableError,
        Looker_UnrecognizedError,
        InternalServerError,
        UnknownError,
        Looker_ValidationError,
        Looker_Resource_Already_Exists
    }
}
#nullable enable
