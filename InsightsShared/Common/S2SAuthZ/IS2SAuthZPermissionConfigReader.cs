using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Common.S2SAuthZ
{
    /// <summary>
    /// Reads which S2S clients (by client id) may call the service, and with which permissions.
    /// </summary>
    public interface IS2SAuthZPermissionConfigReader
    {
        /// <summary>
        /// Keyed by client id. S2SAuthZChecker refuses any client missing from the map.
        /// </summary>
        Task<IReadOnlyDictionary<Guid, List<S2SAuthZPermissionConfig>>> ReadPermissionConfigAsync();
    }
}
