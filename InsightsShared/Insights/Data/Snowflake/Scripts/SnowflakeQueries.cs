/*
 * Name builders and SQL templates whose {n} slots callers fill with string.Format. The name
 * helpers follow the database_org and TENANT_tenant patterns that SnowflakeScriptsProvider also
 * uses.
 */
namespace Insights.Data.Snowflake.Scripts
{
    public static class SnowflakeQueries
    {
        /// <summary>
        /// Returns a quoted database.schema pair; for example, STG, t1 and o1 give
        /// "STG_o1"."TENANT_t1".
        /// </summary>
        public static string GetDbSchema(string stagingDbName, string tenantKey, string orgId)
        {
            return $"\"{stagingDbName}_{orgId}\".\"TENANT_{tenantKey}\"";
        }

        public static string GetCustomerDbName(string stagingDbName, string orgId)
        {
            return stagingDbName + "_" + orgId;
        }

        public static string GetTenantSchemaName(string tenantKey)
        {
            return "TENANT_" + tenantKey;
        }

        public static string GetBackupTableName(string tenantKey, string tableName)
        {
            return tenantKey + "_" + tableName;
        }

        public const string GET_ALL_TENANTKEY_ORGID = "SELECT TENANTKEY, ORGANIZATIONID, STATUS, FEATURENAME FROM {0};";

        /// <summary>
        /// The slots are {0} database, {1} schema and {2} table. The doubled quotes in the verbatim
        /// string become single double quotes around the database.
        /// </summary>
        public static string CheckTableExistence = @" SELECT EXISTS (
               SELECT * FROM ""{0}"".information_schema.tables
               WHERE  table_schema = '{1}'
               AND    table_name   = '{2}'
               );";

        public static string CreateSchema = @"CREATE SCHEMA IF NOT EXISTS ""{0}"";";

        public static string CreateTableFromAnother = @"CREATE OR REPLACE TABLE ""{0}"" AS SELECT * FROM ""{1}"";";
    }
}
