/*
 * Calls the portal's permission API over HTTP. Each method builds its URL from
 * IPermissionConfiguration.GetBaseUrl plus the organization and tenant Guids and sends it with the
 * injected HttpClient. It throws on a non-success status and otherwise reads the JSON body into a
 * list with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Permission
{
    public class PermissionClient : IPermissionClient
    {
        private readonly IPermissionConfiguration _configuration;
        private readonly HttpClient _httpClient;

        public PermissionClient(IPermissionConfiguration configuration, HttpClient httpClient)
        {
            _configuration = configuration;
            _httpClient = httpClient;
        }

        public async Task<ICollection<UserDto>> GetUsersAsync(Guid organizationId, Guid tenantId)
        {
            // TrimEnd drops trailing slashes from the base URL so that exactly one / comes before
            // api. Each Guid is written in its default hyphenated form.
            var url = $"{_configuration.GetBaseUrl().TrimEnd('/')}/api/User/{organizationId}/{tenantId}";
            using var response = await _httpClient.GetAsync(url);
            // A non-2xx status throws HttpRequestException here, before the body is read; the
            // using declaration disposes the response either way.
            response.EnsureSuccessStatusCode();
            // A body of JSON null yields null rather than an empty list.
            return JsonConvert.DeserializeObject<List<UserDto>>(await response.Content.ReadAsStringAsync());
        }

        public async Task<ICollection<UserRoleDto>> GetRolesAsync(Guid organizationId, Guid tenantId)
        {
            var url = $"{_configuration.GetBaseUrl().TrimEnd('/')}/api/Role/{organizationId}/{tenantId}";
            using var response = await _httpClient.GetAsync(url);
            response.EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<List<UserRoleDto>>(await response.Content.ReadAsStringAsync());
        }

        public async Task<ICollection<UserDto>> BulkCreateUsersAsync(Guid organizationId, Guid tenantId, ICollection<UserDto> users)
        {
            var url = $"{_configuration.GetBaseUrl().TrimEnd('/')}/api/User/{organizationId}/{tenantId}/bulk";
            // Only the JsonProperty-mapped id, name, email and roles are serialized; the content
            // and the response are disposed when the method ends.
            using var content = new StringContent(JsonConvert.SerializeObject(users), Encoding.UTF8, "application/json");
            using var response = await _httpClient.PostAsync(url, content);
            response.EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<List<UserDto>>(await response.Content.ReadAsStringAsync());
        }
    }
}
