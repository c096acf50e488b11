namespace InsightsPortal
{
    /// <summary>
    /// Headers that the front door adds to every request.
    /// </summary>
    public static class HttpHeaders
    {
        /// <summary>
        /// Startup reads these header names as literals, so renaming a constant here does not
        /// change those reads.
        /// </summary>
        public const string AccountId = "X-UiPath-Internal-AccountId";
        public const string AccountName = "X-UiPath-Internal-AccountName";
        public const string TenantId = "X-UiPath-Internal-TenantId";
        public const string TenantName = "X-UiPath-Internal-TenantName";
    }

    public static class RequestConstants
    {
        /// <summary>Key of the signed-in user's id in HttpContext.Items.</summary>
        public const string UserId = "UserId";

        /// <summary>The dashboard id that sets up a Looker user without opening a dashboard.</summary>
        public const string CreateUserDashboardId = "1";
    }

    public static class InsightsEntitlements
    {
        /// <summary>
        /// Entitlement name compared as this exact string.
        /// </summary>
        public const string INSIGHTS_MANAGEMENT_EDIT = "insights:management:edit";
    }
}
