/*
 * Builds typed API clients for the user migration tool, each on a new HttpClient from
 * HttpHelper.GetHttpClient. Every handler gets the same arguments: the context's identity server
 * URL, "OR.Administration", and the context's S2S client id and secret. The users and roles
 * clients are tied to one tenant by a default header. The users, tenants and roles clients target
 * context.OrchUrl, while the permission client takes its base URL from context.InsightsUrl.
 * Nothing is cached, so each call returns an independent client.
 */
using Microsoft.Extensions.Logging;
using OrchestratorCommon.Orchestrator;
using Permission;
using System;
using System.Net.Http;
using UiPath.Services.ClientAuthenticationModule;

namespace UserMigrationTool
{
    public static class ClientHelper
    {
        public static IUsersClient GetUserClientForTenant(MigrateUsersContext context, Guid tenantId)
        {
            // The factory runs inside GetHttpClient after the TLS protocol flags are set, so the
            // handler is built with them already in place.
            HttpClient httpClient = HttpHelper.GetHttpClient(() =>
            {
                return new HttpClient(new UiPathHttpMessageHandler(
                                                                new Uri(context.IdentityServerUrl),
                                                                "OR.Administration",
                                                                new UiPathClientCredentials(context.S2SClientId, context.S2SClientSecret),
                                                                new Logger<UiPathHttpClient>(new LoggerFactory())));
            });

            // A default header goes on every request from this client, and because the HttpClient
            // is new per call, one tenant's id never reaches another tenant's client.
            httpClient.DefaultRequestHeaders.Add("X-UIPATH-TenantGlobalId", tenantId.ToString());
            return new UsersClient(httpClient) { BaseUrl = context.OrchUrl };
        }

        public static ITenantsClient GetTenantsClient(MigrateUsersContext context)
        {
            HttpClient httpClient = HttpHelper.GetHttpClient(() =>
            {
                return new HttpClient(new UiPathHttpMessageHandler(
                                                                new Uri(context.IdentityServerUrl),
                                                                "OR.Administration",
                                                                new UiPathClientCredentials(context.S2SClientId, context.S2SClientSecret),
                                                                new Logger<UiPathHttpClient>(new LoggerFactory())));
            });

            // Unlike the users and roles clients, no tenant header is added here.
            return new TenantsClient(httpClient) { BaseUrl = context.OrchUrl };
        }

        public static IRolesClient GetRolesClientForTenant(MigrateUsersContext context, Guid tenantId)
        {
            var httpClient = HttpHelper.GetHttpClient(() =>
            {
                return new HttpClient(new UiPathHttpMessageHandler(
                    new Uri(context.IdentityServerUrl),
                    "OR.Administration",
                    new UiPathClientCredentials(context.S2SClientId, context.S2SClientSecret),
                    new Logger<UiPathHttpClient>(new LoggerFactory())));
            });

            httpClient.DefaultRequestHeaders.Add("X-UIPATH-TenantGlobalId", tenantId.ToString());
            return new RolesClient(httpClient) { BaseUrl = context.OrchUrl };
        }

        public static IPermissionClient GetPermissionClient(MigrateUsersContext context)
        {
            HttpClient httpClient = HttpHelper.GetHttpClient(() =>
            {
                return new HttpClient(new UiPathHttpMessageHandler(
                                                                new Uri(context.IdentityServerUrl),
                                                                "OR.Administration",
                                                                new UiPathClientCredentials(context.S2SClientId, context.S2SClientSecret),
                                                                new Logger<UiPathHttpClient>(new LoggerFactory())));
            });

            // The base URL comes from the configuration object below rather than a BaseUrl
            // property, and it points at InsightsUrl, not OrchUrl.
            return new PermissionClient(new MigrationSessionPermissionConfiguration(context), httpClient);
        }

        public class MigrationSessionPermissionConfiguration : IPermissionConfiguration
        {
            private readonly Uri _baseUri;

            public MigrationSessionPermissionConfiguration(MigrateUsersContext context)
            {
                // The Uri is parsed here, so a null or malformed InsightsUrl throws when
                // GetPermissionClient runs, not on the first request.
                _baseUri = new Uri(context.InsightsUrl);
            }
            public string GetBaseUrl()
            {
                return _baseUri.ToString();
            }
        }
    }
}
