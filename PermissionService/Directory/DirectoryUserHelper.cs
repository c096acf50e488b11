/*
 * Adds display name and email from a directory lookup to a user record. Each lookup is cached in
 * memory by user id, using the injected entry options. AddDirectoryInfo changes the same user
 * object in place and returns it. It copies the directory's name and email over the stored ones
 * only when they differ, and nothing is saved here. On any failure it logs the exception and
 * returns the user as it was, so callers still get the stored data.
 */
using UiPath.IdentityServer.Client;
using UiPath.IdentityServer.Client.Models;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Common.Telemetry;
using static System.Net.Mime.MediaTypeNames;

namespace PermissionService.Directory
{
    public class DirectoryUserHelper : IDirectoryUserHelper
    {
        private IIdentityServerApi _identity;
        private IMemoryCache _cache;
        private IInsightsTelemetryClient _telemetry;
        /// <summary>
        /// Applied to every cache entry created on a miss, so the caller's configuration decides
        /// how long resolved users stay cached.
        /// </summary>
        private MemoryCacheEntryOptions _cacheEntryOptions;

        public DirectoryUserHelper(IIdentityServerApi identity,
            IMemoryCache cache,
            IInsightsTelemetryClient telemetry,
            MemoryCacheEntryOptions cacheEntryOptions)
        {
            _identity = identity;
            _cache = cache;
            _telemetry = telemetry;
            _cacheEntryOptions = cacheEntryOptions;
        }

        public async Task<Model.User> AddDirectoryInfo(Model.User user)
        {
            try
            {
                // The cache is keyed by the user's Guid id, and the factory runs only on a miss,
                // so the trace inside it records cache misses rather than every call.
                var directoryUser = await _cache.GetOrCreateAsync<DirectoryEntity>(user.Id, async e =>
                {
                    _telemetry.TrackTrace($"User '{user.Id}' not found in Directory cache", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);
                    e.SetOptions(_cacheEntryOptions);
                    return await _identity.Directory.ResolveAsync(user.OrganizationId, new ResolveCommand
                    {
                        EntityId = user.Id.ToString(),
                        EntityType = DirectoryEntityType.User
                    });
                });
                _telemetry.TrackTrace($"User {directoryUser.Identifier} retrieved from Directory, source={directoryUser.Source}", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);
                // The static String.Equals is ordinal and treats two nulls as equal. A null
                // directory name therefore overwrites a non-null stored name.
                if (!String.Equals(user.Name, directoryUser.DisplayName))
                {
                    _telemetry.TrackTrace($"User {directoryUser.Identifier} display name did not match records, updated needed", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);
                    user.Name = directoryUser.DisplayName;
                }
                if (!String.Equals(user.Email, directoryUser.Email))
                {
                    _telemetry.TrackTrace($"User {directoryUser.Identifier} email did not match records, updated needed", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);
                    user.Email = directoryUser.Email;
                }
                return user;
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed here, including one from the resolve
                // call and a null resolve result, which throws on the directoryUser dereference
                // above.
                _telemetry.TrackTrace($"Failed to get Directory information for user '{user.Id}'", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Warning);
                _telemetry.TrackException(ex);
                // Still return user DB data
                return user;
            }
        }
    }
}
