namespace InsightsProvisioning.Dto
{
    public enum  ServiceInstanceStatus
    {
        Unknown = 0,
        Enabling = 1,
        Enabled = 2,
        Disabling = 3,
        Disabled = 4,
        Deleting = 5,
        Deleted = 6,

        // Statuses of a provisioning service instance: a change requested, then its result
        ENABLE_REQUESTED = 7,
        ENABLED = 8,
        DISABLE_REQUESTED = 9,
        DISABLED = 10,
        DELETE_REQUESTED = 11,
        DELETED = 12,
    }

}
