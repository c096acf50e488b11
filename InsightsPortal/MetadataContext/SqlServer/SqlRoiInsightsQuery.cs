/*
 * Supplies the SQL Server identifiers for the shared ROI queries. Unlike the Snowflake class, it
 * gives the Jobs and QueueItems names and the process, queue, tenant and id columns in mixed case,
 * while the metadata, custom field and hashkey tables stay upper case.
 */
namespace InsightsPortal.MetadataContext.SqlServer
{
    public class SqlRoiInsightsQuery : RoiInsightsQuery
    {
        public SqlRoiInsightsQuery(DataAccess.IInsightsQuery insightsQuery) : base(insightsQuery)
        { }

        public override string GetProcessMetadata()
        {
            return "PROCESSMETADATA";
        }

        public override string GetJobs()
        {
            return "Jobs";
        }

        public override string GetQueueMetadata()
        {
            return "QUEUEMETADATA";
        }

        public override string GetQueueItems()
        {
            return "QueueItems";
        }

        public override string GetMetadataCustomFields()
        {
            return "METADATACUSTOMFIELDS";
        }

        public override string GetHashKeys()
        {
            return "HASHKEYS";
        }

        /// <summary>
        /// Used both as the Jobs column and as the column that PROCESSMETADATA.PROCESSNAME is
        /// joined against.
        /// </summary>
        public override string GetProcessName()
        {
            return "ProcessName";
        }

        public override string GetQueueName()
        {
            return "QueueName";
        }

        public override string GetTenantKey()
        { return "TenantKey"; }

        public override string GetId()
        {
            return "Id";
        }
    }
}
