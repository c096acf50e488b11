namespace InsightsCommon
{
    /// <summary>
    /// Headers that the front door adds to every request (the organization and tenant of the caller).
    /// </summary>
    public static class RequestHeaders
    {
        public const string XUIPATH_ACCOUNTID = "X-UiPath-Internal-AccountId";
        public const string XUIPATH_TENENTID = "X-UiPath-Internal-TenantId";
    }
}
