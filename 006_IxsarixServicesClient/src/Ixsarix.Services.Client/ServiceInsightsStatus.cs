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
        ENABLE_REQUESTED = Enabling,
        ENABLED = Enabled,
        DISABLE_REQUESTED = Disabling,
        DISABLED = Disabled,
        DELETE_REQUESTED = Deleting,
        DELETING = Deleting,
        DELETED = Deleted,
    }

}
