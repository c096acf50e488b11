/*
 * The three kinds of queue JSON data: specific data, analytics data and output.
 */
namespace InsightsPortal.JsonCustomFields
{
    public enum QueueJsonType
    {
        SPECIFICDATA,
        ANALYTICSDATA,
        OUTPUT
    }
}
