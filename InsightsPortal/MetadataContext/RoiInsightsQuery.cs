/*
 * Builds SQL text for per-tenant ROI metadata: process and queue metadata, custom field
 * definitions, and distinct process and queue names drawn from job and queue item data. Each
 * subclass supplies its engine's spelling of identifiers through the abstract getters. The
 * injected IInsightsQuery renders the placeholder for each argument number. Table names stay as
 * @...TableName tokens for the caller to replace, and arguments are bound in each query's numbered
 * order; where the tenant key appears twice, it is two arguments with the same value.
 */
using InsightsPortal.DataAccess;

namespace InsightsPortal.MetadataContext
{
    public abstract class RoiInsightsQuery
    {
        /// <summary>
        /// Used only to render argument placeholders through FormatArgument.
        /// </summary>
        private readonly IInsightsQuery _insightsQuery;

        public RoiInsightsQuery(IInsightsQuery insightsQuery)
        {
            _insightsQuery = insightsQuery;
        }

        public abstract string GetProcessMetadata();

        public abstract string GetJobs();

        public abstract string GetQueueMetadata();

        public abstract string GetQueueItems();

        public abstract string GetMetadataCustomFields();

        public abstract string GetHashKeys();

        public abstract string GetProcessName();

        public abstract string GetQueueName();

        public abstract string GetTenantKey();

        public abstract string GetId();

        /// <summary>
        /// Tenant keys are compared with lower() applied to the argument only, so stored TENANTKEY
        /// values must already be lowercase to match.
        /// </summary>
        public string GetProcessMetadataCountSingleDb()
        {
            return $@"SELECT COUNT(*) AS TOTAL_COUNT FROM @processMetadataTableName WHERE TENANTKEY = lower({this._insightsQuery.FormatArgument(1)})";
        }

        public string GetQueueMetadataCountSingleDb()
        {
            return $@"SELECT COUNT(*) AS TOTAL_COUNT FROM @queueMetadataTableName WHERE TENANTKEY = lower({this._insightsQuery.FormatArgument(1)})";
        }

        /// <summary>
        /// The join keeps only process names from jobs whose hashkey has a matching hashkeys row,
        /// and DISTINCT removes repeats.
        /// </summary>
        public string GetProcessNameSingleDb()
        {
            return $@"SELECT DISTINCT(j.{this.GetProcessName()})
            FROM @jobsTableName j
            -- hashkeys have the same spelling between DB engines
            JOIN @hashkeysTableName h ON h.hashkey = j.hashkey
            WHERE j.{this.GetTenantKey()} = lower({this._insightsQuery.FormatArgument(1)});";
        }

        /// <summary>
        /// The right outer join returns every distinct process name in the tenant's jobs, with null
        /// metadata columns where no metadata row exists. For example, jobs A and B with metadata
        /// only for A give two rows, and B's row has a null ID and null values. Arguments 1 and 2
        /// are both the tenant key.
        /// </summary>
        public string GetProcessMetadataSingleDb()
        {
            return $@"SELECT P.ID, J.{this.GetProcessName()}, P.PROCESSTIMEINMINUTES, P.COSTPERHOUR,
                P.FIELD1VALUE, P.FIELD2VALUE, P.FIELD3VALUE, P.FIELD4VALUE, P.FIELD5VALUE,
                P.FIELD6VALUE, P.FIELD7VALUE, P.FIELD8VALUE, P.FIELD9VALUE, P.FIELD10VALUE
            FROM (SELECT * FROM @processMetadataTableName WHERE TENANTKEY = lower({this._insightsQuery.FormatArgument(1)})) AS P
            RIGHT OUTER JOIN (SELECT DISTINCT({this.GetProcessName()}) FROM @jobsTableName WHERE {this.GetTenantKey()} = lower({this._insightsQuery.FormatArgument(2)})) AS J
            ON P.PROCESSNAME = J.{this.GetProcessName()};";
        }

        /// <summary>
        /// Returns only the INSERT head ending in VALUES and a space. The caller appends one tuple
        /// of 14 values per row, in the column order listed.
        /// </summary>
        public string AddProcessMetadataSingleDb()
        {
            return $@"INSERT INTO @processMetadataTableName (TENANTKEY, PROCESSNAME, PROCESSTIMEINMINUTES, COSTPERHOUR,
                                                     FIELD1VALUE, FIELD2VALUE, FIELD3VALUE, FIELD4VALUE, FIELD5VALUE,
                                                     FIELD6VALUE, FIELD7VALUE, FIELD8VALUE, FIELD9VALUE, FIELD10VALUE)
            VALUES ";
        }

        /// <summary>
        /// Keeps only the highest ID per PROCESSNAME within the tenant, so running it after inserts
        /// leaves the newest row. For example, rows 4 and 9 for one name lose row 4. The outer
        /// TENANTKEY filter leaves other tenants untouched.
        /// </summary>
        public string DedupProcessMetadataSingleDb()
        {
            return $@"DELETE FROM @processMetadataTableName
            WHERE ID NOT IN (SELECT MAX(ID) FROM @processMetadataTableName WHERE TENANTKEY = lower({this._insightsQuery.FormatArgument(1)}) GROUP BY PROCESSNAME)
            AND TENANTKEY = lower({this._insightsQuery.FormatArgument(2)});";
        }

        public string GetQueueNameSingleDb()
        {
            return $@"SELECT DISTINCT({this.GetQueueName()})
            FROM @queueItemsTableName
            WHERE {this.GetTenantKey()} = lower({this._insightsQuery.FormatArgument(1)});";
        }

        /// <summary>
        /// Same shape as GetProcessMetadataSingleDb, but with queue names drawn from queue items.
        /// </summary>
        public string GetQueueMetadataSingleDb()
        {
            return $@"SELECT M.ID, Q.{this.GetQueueName()}, M.QUEUETIMEINMINUTES, M.COSTPERHOUR,
                M.FIELD1VALUE, M.FIELD2VALUE, M.FIELD3VALUE, M.FIELD4VALUE, M.FIELD5VALUE,
                M.FIELD6VALUE, M.FIELD7VALUE, M.FIELD8VALUE, M.FIELD9VALUE, M.FIELD10VALUE
            FROM (SELECT * FROM @queueMetadataTableName WHERE TENANTKEY = lower({this._insightsQuery.FormatArgument(1)})) AS M
            RIGHT OUTER JOIN (SELECT DISTINCT({this.GetQueueName()}) FROM @queueItemsTableName WHERE {this.GetTenantKey()} = lower({this._insightsQuery.FormatArgument(2)})) AS Q
            ON M.QUEUENAME = Q.{this.GetQueueName()};";
        }

        public string AddQueueMetadataSingleDb()
        {
            return $@"INSERT INTO @queueMetadataTableName (TENANTKEY, QUEUENAME, QUEUETIMEINMINUTES, COSTPERHOUR,
                                                   FIELD1VALUE, FIELD2VALUE, FIELD3VALUE, FIELD4VALUE, FIELD5VALUE,
                                                   FIELD6VALUE, FIELD7VALUE, FIELD8VALUE, FIELD9VALUE, FIELD10VALUE)
            VALUES ";
        }

        public string DedupQueueMetadataSingleDb()
        {
            return $@"DELETE FROM @queueMetadataTableName
            WHERE ID NOT IN (SELECT MAX(ID) FROM @queueMetadataTableName WHERE TENANTKEY = lower({this._insightsQuery.FormatArgument(1)}) GROUP BY QUEUENAME)
            AND TENANTKEY = lower({this._insightsQuery.FormatArgument(2)});";
        }

        public string GetAllCustomFieldsSingleDb()
        {
            return $@"SELECT ID, TENANTKEY, METADATATYPE, CUSTOMFIELDID, CUSTOMFIELDNAME, CUSTOMFIELDVISIBILITY
            FROM @customFieldsTableName
            WHERE TENANTKEY = lower({this._insightsQuery.FormatArgument(1)});";
        }

        /// <summary>
        /// Unlike GetAllCustomFieldsSingleDb, this also filters on METADATATYPE, which is argument
        /// 2.
        /// </summary>
        public string GetCustomFieldsSingleDb()
        {
            return $@"SELECT ID, TENANTKEY, METADATATYPE, CUSTOMFIELDID, CUSTOMFIELDNAME, CUSTOMFIELDVISIBILITY
            FROM @customFieldsTableName
            WHERE TENANTKEY = lower({this._insightsQuery.FormatArgument(1)}) AND METADATATYPE = {this._insightsQuery.FormatArgument(2)};";
        }

        /// <summary>
        /// Inserts a row only if the tenant and metadata type have no row with the same
        /// CUSTOMFIELDID or the same CUSTOMFIELDNAME; otherwise nothing changes. Arguments 1-5 feed
        /// the match and 6-10 feed the insert, so the same five values are bound twice in that
        /// order.
        /// </summary>
        public string InsertCustomFieldSingleDb()
        {
            return $@"MERGE INTO @customFieldsTableName AS T USING (
                VALUES ({this._insightsQuery.FormatArgument(1)}, {this._insightsQuery.FormatArgument(2)}, {this._insightsQuery.FormatArgument(3)}, {this._insightsQuery.FormatArgument(4)}, {this._insightsQuery.FormatArgument(5)})
            ) AS U (
                TENANTKEY, METADATATYPE, CUSTOMFIELDID, CUSTOMFIELDNAME, CUSTOMFIELDVISIBILITY
            )
            ON T.TENANTKEY = U.TENANTKEY AND T.METADATATYPE = U.METADATATYPE AND (T.CUSTOMFIELDID = U.CUSTOMFIELDID OR T.CUSTOMFIELDNAME = U.CUSTOMFIELDNAME)
            WHEN NOT MATCHED THEN
                INSERT ( TENANTKEY, METADATATYPE, CUSTOMFIELDID, CUSTOMFIELDNAME, CUSTOMFIELDVISIBILITY ) VALUES ({this._insightsQuery.FormatArgument(6)}, {this._insightsQuery.FormatArgument(7)}, {this._insightsQuery.FormatArgument(8)}, {this._insightsQuery.FormatArgument(9)}, {this._insightsQuery.FormatArgument(10)});";
        }

        /// <summary>
        /// Sets name and visibility for one field id within a tenant and type. The argument order
        /// is name, visibility, tenant key, metadata type, id.
        /// </summary>
        public string UpdateCustomFieldSingleDb()
        {
            return $@"UPDATE @customFieldsTableName
            SET CUSTOMFIELDNAME = {this._insightsQuery.FormatArgument(1)}, CUSTOMFIELDVISIBILITY = {this._insightsQuery.FormatArgument(2)}
            WHERE TENANTKEY = lower({this._insightsQuery.FormatArgument(3)}) AND METADATATYPE = {this._insightsQuery.FormatArgument(4)} AND CUSTOMFIELDID = {this._insightsQuery.FormatArgument(5)};";
        }

        public string DeleteCustomFieldSingleDb()
        {
            return $@"DELETE FROM @customFieldsTableName
            WHERE TENANTKEY = lower({this._insightsQuery.FormatArgument(1)}) AND METADATATYPE = {this._insightsQuery.FormatArgument(2)} AND CUSTOMFIELDID = {this._insightsQuery.FormatArgument(3)};";
        }

        /// <summary>
        /// Returns at most one Id from the tenant's jobs, so an empty result means the tenant has
        /// no jobs rows.
        /// </summary>
        public string Start()
        {
            return $"SELECT top 1 {this.GetId()} FROM @jobsTableName WHERE {this.GetTenantKey()} = lower({this._insightsQuery.FormatArgument(1)});";
        }
    }
}
