namespace Common
{
    /// <summary>
    /// Features that gate controllers; each is switched by the setting FeatureManagement:&lt;name&gt;.
    /// </summary>
    public enum FeatureGate
    {
        /// <summary>
        /// Member names are used as setting keys, so renaming a member changes its setting.
        /// </summary>
        LicenseActivation,
        LookerConfigurationModal,
        PortalLanguageBasedOnTenantLanguage,
        RoutingFrontdoorRedirect,
        TenantStatus,
    }
}
