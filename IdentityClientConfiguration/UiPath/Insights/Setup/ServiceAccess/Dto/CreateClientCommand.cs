/*
 * Request body for creating or replacing a client on the identity server. It carries the client's
 * id and name, grant types, redirect and CORS URIs, scopes and secrets, plus token lifetimes and
 * consent and PKCE flags. The same shape serves both create and update calls.
 */
using System.Collections.Generic;

namespace UiPath.Insights.Setup.ServiceAccess.Dto
{
    public class CreateClientCommand
    {
        public string ClientId { get; set; }
        public string ClientName { get; set; }
        public string FrontChannelLogoutUri { get; set; }
        public bool AlwaysIncludeUserClaimsInIdToken { get; set; }
        public bool AlwaysSendClientClaims { get; set; }
        public bool RequireConsent { get; set; }
        public bool AllowOfflineAccess { get; set; }
        /// <summary>
        /// Lifetimes are in seconds; the OpenID client sets 3600 here for one hour.
        /// </summary>
        public int IdentityTokenLifetime { get; set; }
        public int AccessTokenLifetime { get; set; }
        public int AuthorizationCodeLifetime { get; set; }
        public List<string> AllowedGrantTypes { get; set; }
        public List<string> RedirectUris { get; set; }
        public List<string> PostLogoutRedirectUris { get; set; }
        public List<string> AllowedCorsOrigins { get; set; }
        public List<string> AllowedScopes { get; set; }

        public List<string> ClientSecrets { get; set; }
        public bool RequireClientSecret { get; set; }
        public bool AllowAccessTokensViaBrowser { get; set; }
        public bool RequirePkce { get; set; }

    }
}
