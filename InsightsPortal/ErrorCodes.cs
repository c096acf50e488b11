namespace InsightsPortal
{
    /// <summary>
    /// Error codes of Looker answers that the controllers tell apart (ErrorObject.ErrorCode)
    /// </summary>
    public static class ErrorCodes
    {
        /// <summary>Looker found no such resource, e.g. the dashboard</summary>
        public const int DashboardNotExist = (int)ControllerErrorCode.Looker_NotFound;
        /// <summary>Looker refused the values, e.g. a title already used in the folder</summary>
        public const int ValidationFailed = (int)ControllerErrorCode.Looker_ValidationError;
        /// <summary>Looker has such a resource already</summary>
        public const int ValidationNotUnique = (int)ControllerErrorCode.Looker_Resource_Already_Exists;
    }
}
