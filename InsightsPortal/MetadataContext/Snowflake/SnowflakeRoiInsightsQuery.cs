/*
 * Supplies the Snowflake identifiers for the shared queries in RoiInsightsQuery. Every table and
 * column name is returned in upper case, matching the uppercase metadata column names written
 * literally in the base queries.
 */
using InsightsPortal.DataAccess;

namespace InsightsPortal.MetadataContext.Snowflake
{
    public class SnowflakeRoiInsightsQuery : RoiInsightsQuery
    {
        public SnowflakeRoiInsightsQuery(IInsightsQuery insightsQuery) : base(insightsQuery)
        {
        }

        public override string GetProcessMetadata()
        {
            return "PROCESSMETADATA";
        }

        public override string GetJobs()
        {
            return "JOBS";
        }

        public override string GetQueueMetadata()
        {
            return "QUEUEMETADATA";
        }

        public override string GetQueueItems()
        {
            return "QUEUEITEMS";
        }

        public override string GetMetadataCustomFields()
        {
            return "METADATACUSTOMFIELDS";
        }

        public override string GetHashKeys()
        {
            return "HASHKEYS";
        }

        public override string GetProcessName()
        {
            return "PROCESSNAME";
        }

        public override string GetQueueName()
        {
            return "QUEUENAME";
        }

        public override string GetTenantKey()
        { return "TENANTKEY"; }

        /// <summary>
        /// Start uses this to select a single job id.
        /// </summary>
        public override string GetId()
        {
            return "ID";
        }
    }
}
