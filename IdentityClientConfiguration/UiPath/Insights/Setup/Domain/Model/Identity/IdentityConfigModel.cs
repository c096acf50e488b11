namespace UiPath.Insights.Setup.Domain.Model.Identity
{
    public class IdentityConfigModel
    {
        private string _identityUrl;
        private string _insightsBaseUrl;

        public string OpenIdClientName { get; set; }
        public string OpenIdClientId { get; set; }

        public string S2SClientName { get; set; }
        public string S2SClientId { get; set; }
        public string S2SClientSecret { get; set; }


        /// <summary>
        /// Every trailing slash is trimmed on read, so "x//" becomes "x". Null stays null. The
        /// stored value is not changed.
        /// </summary>
        public string IdentityUrl { get => _identityUrl?.TrimEnd('/'); set => _identityUrl = value; }
        public string InsightsBaseUrl { get => _insightsBaseUrl?.TrimEnd('/'); set => _insightsBaseUrl = value; }
        public string IdentityInstallationToken { get; set; }
    }
}
