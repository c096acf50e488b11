namespace InsightsProvisioning.Models
{
    /// <summary>
    /// State of the provisioning run of a tenant instance
    /// </summary>
    public enum ProvisioningStatus
    {
        /// <summary>
        /// Stored as these numbers in the State column. Keep the values fixed.
        /// </summary>
        NONE = 0,
        PENDING = 1,
        RUNNING = 2,
        FINISHED = 3,
        FAILED_RECOVERABLE = 4,
        FAILED_UNRECOVERABLE = 5,
    }
}
