namespace Common.S2SAuthZ
{
    public enum PermissionType
    {
        /// <summary>The client may call the service for every organization and tenant.</summary>
        GlobalService,
    }

    /// <summary>
    /// A permission granted to an S2S client: the service it may call and the kind of grant.
    /// </summary>
    public class S2SAuthZPermissionConfig
    {
        /// <summary>
        /// Immutable after construction. S2SAuthZChecker looks only at PermissionType; ServiceName
        /// is not consulted there.
        /// </summary>
        public S2SAuthZPermissionConfig(string serviceName, PermissionType permissionType)
        {
            ServiceName = serviceName;
            PermissionType = permissionType;
        }

        public string ServiceName { get; }

        public PermissionType PermissionType { get; }
    }
}
