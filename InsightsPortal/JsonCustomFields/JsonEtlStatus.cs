/*
 * The two states of the JSON custom fields' ETL: processing and ready.
 */
namespace InsightsPortal.JsonCustomFields
{
    public enum JsonEtlStatus
    {
        Processing,
        Ready
    }
}
