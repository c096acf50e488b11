/*
 * The two object kinds that carry JSON custom fields: robot logs and queues.
 */
namespace InsightsPortal.JsonCustomFields
{
    public enum JsonObjectType
    {
        ROBOTLOG,
        QUEUE
    }
}
