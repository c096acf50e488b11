using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace LookerCommon
{
    public interface IHttpsLookerClient
    {
        /// <summary>
        /// Send a request to the Looker API: endpoint relative to the API url (ApiEndpoints) or absolute.
        /// Without accessToken the request runs in the admin API session.
        /// </summary>
        Task<HttpResponseMessage> GetResponseAsync(string endpoint, HttpMethod method, object payload = null, string accessToken = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Disable or enable the Looker (embed) user of an identity user in a tenant; nothing to do when Looker has no such user
        /// </summary>
        Task UpdateLookerUserDisabledAsync(string userId, string tenantId, bool isDisabled);
    }
}
