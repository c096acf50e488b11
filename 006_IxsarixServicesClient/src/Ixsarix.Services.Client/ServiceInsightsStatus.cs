namespace InsightsProvisioning.Dto
{
    public enum  ServiceInstanceStatus
    {
        Enabling = 1,
        Enabled = 2,
        Disabling = 3,
        Disabled = 4,
        Deleting = 5,
        Deleted = 6,
    }

}
