// Replacement for the identity server client library UiPath.IdentityServer.Client (served by no registry): only the
// Directory calls that the permission service and the portal make. Not part of the product.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using UiPath.IdentityServer.Client.Models;

namespace UiPath.IdentityServer.Client
{
    public interface IIdentityServerApi
    {
        IDirectory Directory { get; }
    }

    /// <summary>The identity server's Directory: users and groups of an organization (partition).</summary>
    public interface IDirectory
    {
        Task<DirectoryEntity> ResolveAsync(Guid partitionGlobalId, ResolveCommand command);

        /// <returns>The groups among command.GroupIds that the user belongs to</returns>
        Task<HttpOperationResponse<IList<DirectoryGroup>>> GroupMembershipWithHttpMessagesAsync(Guid partitionGlobalId, MembershipCommand command);
    }

    public class HttpOperationResponse<T>
    {
        public T Body { get; set; }
    }

    public class IdentityServerApi : IIdentityServerApi, IDirectory
    {
        private readonly HttpClient _httpClient;

        public IdentityServerApi(HttpClient httpClient, bool disposeHttpClient)
        {
            _httpClient = httpClient;
        }

        public Uri BaseUri { get; set; }

        public IDirectory Directory => this;

        public async Task<DirectoryEntity> ResolveAsync(Guid partitionGlobalId, ResolveCommand command)
        {
            return await PostAsync<DirectoryEntity>($"api/Directory/{partitionGlobalId}/Resolve", command);
        }

        public async Task<HttpOperationResponse<IList<DirectoryGroup>>> GroupMembershipWithHttpMessagesAsync(Guid partitionGlobalId, MembershipCommand command)
        {
            return new HttpOperationResponse<IList<DirectoryGroup>>
            {
                Body = await PostAsync<List<DirectoryGroup>>($"api/Directory/{partitionGlobalId}/GroupMembership", command)
            };
        }

        private async Task<T> PostAsync<T>(string route, object body)
        {
            var response = await _httpClient.PostAsJsonAsync($"{BaseUri.ToString().TrimEnd('/')}/{route}", body);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<T>();
        }
    }
}
