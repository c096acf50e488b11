namespace Permission
{
    /// <summary>
    /// PermissionClient trims a trailing "/", so "{base}" and "{base}/" give the same routes.
    /// </summary>
    public interface IPermissionConfiguration
    {
        /// <summary>
        /// Base url of the Insights portal that serves the permission API
        /// </summary>
        string GetBaseUrl();
    }
}
