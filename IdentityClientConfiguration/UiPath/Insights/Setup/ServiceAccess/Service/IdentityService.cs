/*
 * Registers Insights with the identity server: an API resource named Insights, an interactive
 * OpenID client and a client-credentials client. All calls share one request handler pointed at
 * IdentityUrl and authorized with the installation token as a bearer token. Each registration
 * first looks the item up and treats a NotFound HttpException as absent. An existing resource is
 * kept, while existing clients are deleted and recreated, or updated in place when deletion fails.
 * The three Register methods do not depend on each other, but ConfigureIdentityTask calls them in
 * a fixed order.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using UiPath.Insights.Setup.Domain.Model.Identity;
using UiPath.Insights.Setup.ServiceAccess.Dto;
using UiPath.Insights.Setup.ServiceAccess.Service;

namespace UiPath.Insights.Setup.ServiceAccess.Service
{
    public class IdentityService
    {
        /// <summary>
        /// Created once in the constructor and shared by every service object this class makes.
        /// </summary>
        private readonly HttpRequestHandler _httpClient;
        private readonly IdentityConfigModel _identityConfig;
        public IdentityService(IdentityConfigModel identityConfig)
        {
            _identityConfig = identityConfig;
            _httpClient = new HttpRequestHandler(baseUrl: identityConfig.IdentityUrl).AddAuthenticator(identityConfig.IdentityInstallationToken);
        }
        /// <summary>
        /// Creates the Insights API resource only if a lookup does not find it. A lookup that
        /// returns a body skips creation, while 401 responses and errors other than HttpException
        /// propagate.
        /// </summary>
        public async Task RegisterApiResourceAsync()
        {
            var createApiResourceCommand = new CreateApiResourceCommand
            {
                Name = "Insights",
                DisplayName = "Insights",
                UserClaims = new List<string> { }
            };

            var apiResourceService = new ApiResourceService(_httpClient);
            try
            {
                var existingApiResource = await apiResourceService.GetApiResourceByNameAsync(createApiResourceCommand.Name);
                if (existingApiResource != default)
                {
                    return;
                }
            }
            catch (HttpException httpEx) when (httpEx.StatusCode == HttpStatusCode.NotFound)
            {
            }
            catch (HttpException ex)
            {
                throw;
            }
            try
            {
                await apiResourceService.CreateApiResourceAsync(createApiResourceCommand);
            }
            catch (System.Exception ex)
            {
                throw;
            }
        }

        public async Task RegisterOpenIdClientAsync()
        {

            // Logout may return to either the identity server or Insights, both without a trailing
            // slash.
            var PostLogoutRedirectUris = new List<string> { _identityConfig.IdentityUrl, _identityConfig.InsightsBaseUrl };
            System.Uri.TryCreate(new System.Uri(_identityConfig.InsightsBaseUrl + "/"), System.IO.Path.Combine("insights", "loginsuccess"), out var LoginRedirectUri);

            // Defines a public client that uses the authorization code grant with PKCE and no
            // secret. Identity and access tokens last 3600 seconds and the code lasts 100 seconds,
            // and offline access allows refresh tokens.
            var createClientCommand = new CreateClientCommand
            {
                ClientId = _identityConfig.OpenIdClientId,
                ClientName = _identityConfig.OpenIdClientName,
                AllowedGrantTypes = new List<string> { "authorization_code" },
                AlwaysIncludeUserClaimsInIdToken = true,
                RequireConsent = false,
                AllowOfflineAccess = true,
                RequirePkce = true,
                IdentityTokenLifetime = (int)System.TimeSpan.FromHours(1).TotalSeconds,
                AccessTokenLifetime = (int)System.TimeSpan.FromHours(1).TotalSeconds,
                AuthorizationCodeLifetime = 100,
                RequireClientSecret = false,
                AllowAccessTokensViaBrowser = true,
                PostLogoutRedirectUris = PostLogoutRedirectUris,
                RedirectUris = new List<string> { LoginRedirectUri.AbsoluteUri },
                AllowedScopes = new List<string> {
                    "Insights",
                    "openid",
                    "profile",
                    "email",
                    "offline_access",
                    "tenant",
                    "Directory",
                    "IdentityServerApi",
                    "ManageLicense",
                    "OrchestratorApiUserAccess",
                    "Insights.Integrations"
                    }
            };

            await CreateOrReplaceClientAsync(createClientCommand);
        }

        /// <summary>
        /// Registers the machine client, which authenticates with S2SClientSecret under the
        /// client_credentials grant and replaces any client with the same id.
        /// </summary>
        public async Task RegisterS2SClientAsync()
        {
            var createClientCommand = new CreateClientCommand
            {
                AllowedGrantTypes = new List<string> { "client_credentials" },
                ClientName = _identityConfig.S2SClientName,
                ClientId = _identityConfig.S2SClientId,
                AllowedScopes = new List<string> {"Insights",
                    "InsightsApiS2sAccess",
                    "OMS",
                    "Directory",
                    "IdentityServerApi",
                    "ManageLicense",
                    "OrchestratorApiS2sAccess", 
                    "TenantAuthorizationFullAccess",
                    "OR.Settings", 
                    "OR.Administration",
                    "OR.Users" },
                ClientSecrets = new List<string> { _identityConfig.S2SClientSecret },
                RequireClientSecret = true,
                RequireConsent = false,
            };

            await CreateOrReplaceClientAsync(createClientCommand);
        }

        /// <summary>
        /// Returns the client with this id; a missing one throws HttpException with NotFound.
        /// </summary>
        public async Task<Client> GetClientAsync(string clientId)
        {
            var clientService = new ClientService(_httpClient);
            return await clientService.GetClientByClientIdAsync(clientId);

        }
        /// <summary>
        /// Looks up the client. If it is found, deletes it and falls through to create; if deletion
        /// throws anything, the command is applied with PUT instead and creation is skipped. A
        /// NotFound lookup also leads to creation, while other HttpExceptions propagate.
        /// </summary>
        private async Task CreateOrReplaceClientAsync(CreateClientCommand createClientCommand)
        {
            var clientService = new ClientService(_httpClient);

            try
            {
                var existingClient = await clientService.GetClientByClientIdAsync(createClientCommand.ClientId);
                // A successful lookup with no body leaves existingClient null and goes straight to
                // creation.
                if (existingClient != default)
                {
                    try
                    {
                        await clientService.DeleteClientAsync(createClientCommand.ClientId);
                    }
                    catch (System.Exception)
                    {
                        await clientService.UpdateClientAsync(createClientCommand.ClientId, createClientCommand);
                        return;
                    }
                }
            }
            catch (HttpException httpEx) when (httpEx.StatusCode == HttpStatusCode.NotFound)
            {
            }
            catch (HttpException ex)
            {
                throw;
            }
            try
            {
                await clientService.CreateClientAsync(createClientCommand);
            }
            catch (System.Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes the client, treating NotFound as already deleted so repeated calls succeed.
        /// </summary>
        public async Task DeleteClientAsync(string clientId)
        {
            var clientService = new ClientService(_httpClient);

            try
            {
                await clientService.DeleteClientAsync(clientId);
            }
            catch (HttpException httpEx) when (httpEx.StatusCode == HttpStatusCode.NotFound)
            {

            }
            catch (HttpException ex)
            {
                throw;
            }
        }
    }
}
