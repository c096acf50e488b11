/*
 * Login page settings returned by the identity server's account login endpoint. They include
 * whether basic and remembered logins are allowed, the cookie lifetime in minutes, and the
 * external identity providers offered.
 */
using System.Collections.Generic;

namespace UiPath.Insights.Setup.ServiceAccess.Dto
{
    public class LoginInfo
    {

        public bool AllowRememberLogin { get; set; }

        public bool EnableBasicAuth { get; set; }
        public List<ExternalIdentityProvider> ExternalIdentityProviders { get; set; }

        public string ClientName { get; set; }

        public string ApplicationTitle { get; set; }

        public string PartitionName { get; set; }

        public int CookieExpireMinutes { get; set; }

        public string ExternalLogoutUrl { get; set; }

        public string TermsAndConditionsUrl { get; set; }

        public string LoginLayout { get; set; }

        public string OrchestratorUrl { get; set; }
        public string ApplicationEnvironmentName { get; set; }
    }

    /// <summary>
    /// One external sign-in option listed in LoginInfo, identified by Id and its authentication
    /// scheme name.
    /// </summary>
    public class ExternalIdentityProvider
    {

        public int Id { get; set; }
        public string DisplayName { get; set; }
        public string AuthenticationScheme { get; set; }
        public bool IsExclusive { get; set; }
    }
}
