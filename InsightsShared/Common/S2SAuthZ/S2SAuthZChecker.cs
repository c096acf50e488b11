using System;
using System.Linq;
using System.Threading.Tasks;

namespace Common.S2SAuthZ
{
    public interface IS2SAuthZChecker
    {
        /// <summary>Whether the S2S client with this id has a global service permission.</summary>
        Task<bool> IsAuthorizedAsync(Guid clientId);
    }

    public class S2SAuthZChecker : IS2SAuthZChecker
    {
        private readonly IS2SAuthZPermissionConfigReader _configReader;

        public S2SAuthZChecker(IS2SAuthZPermissionConfigReader configReader)
        {
            _configReader = configReader;
        }

        /// <summary>
        /// The config is read again on every call. A client is refused when its id is absent or
        /// when none of its permissions is GlobalService.
        /// </summary>
        public async Task<bool> IsAuthorizedAsync(Guid clientId)
        {
            var config = await _configReader.ReadPermissionConfigAsync();
            return config.TryGetValue(clientId, out var permissions)
                && permissions.Any(p => p.PermissionType == PermissionType.GlobalService);
        }
    }
}
