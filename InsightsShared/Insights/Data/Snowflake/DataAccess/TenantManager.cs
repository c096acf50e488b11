/*
 * Reads the FEATURES table of a configured Snowflake database and returns its rows as
 * TenantFeature objects keyed by tenant key. The database name comes from the virtual
 * GetStagingDbName, which TenantManagerForMonitoring overrides to point the same query at another
 * database.
 */
using Insights.Data.Snowflake.Model;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Insights.Data.Snowflake.DataAccess
{
    public class TenantManager
    {
        protected readonly IConfiguration config;
        protected readonly SnowflakeCommandManager snowflakeCommandManager;

        public TenantManager(IConfiguration config, SnowflakeCommandManager snowflakeCommandManager)
        {
            this.config = config;
            this.snowflakeCommandManager = snowflakeCommandManager;
        }

        public async Task<Dictionary<string, TenantFeature>> GetTenantKeyOrgIdMapAsync()
        {
            // Builds a quoted three-part name, which is substituted for {0} in the query. For
            // example, database STAGE yields "STAGE"."DBO"."FEATURES".
            string featuresTableName = "\"" + GetStagingDbName() + "\".\"DBO\".\"FEATURES\"";
            Dictionary<string, TenantFeature> tenantOrgIdMap = new();
            string queryText = string.Format(Scripts.SnowflakeQueries.GET_ALL_TENANTKEY_ORGID, featuresTableName);
            var reader = await snowflakeCommandManager.ReadCommandAsync(queryText);

            try
            {
                // Columns are read by position in SELECT order (tenant key, organization id,
                // status, feature name), and all are lowercased. A second row with the same
                // lowercased tenant key makes Add throw, which the catch wraps in
                // ApplicationException. The reader is closed in every case.
                while (reader.Read())
                {
                    var tenant = reader.GetString(0).ToLower();
                    tenantOrgIdMap.Add(tenant, new TenantFeature()
                    {
                        TenantKey = tenant,
                        OrganizationId = reader.GetString(1).ToLower(),
                        Status = reader.GetString(2).ToLower(),
                        FeatureName = reader.GetString(3).ToLower()
                    });
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Failed to get OrganizationIds", e);
            }
            finally
            {
                reader.Close();
            }

            return tenantOrgIdMap;
        }

        protected virtual string GetStagingDbName()
        {
            return config["Snowflake:database"];
        }
    }
}
