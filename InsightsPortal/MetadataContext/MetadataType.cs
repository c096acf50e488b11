/*
 * Picks which metadata a handler call reads or writes: process or queue.
 */
namespace InsightsPortal.MetadataContext
{
    public enum MetadataType
    {
        ProcessMetadata,
        QueueMetadata
    }
}
