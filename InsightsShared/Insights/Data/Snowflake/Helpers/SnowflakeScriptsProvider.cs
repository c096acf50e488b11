/*
 * Turns SQL scripts embedded in this assembly into lists of Snowflake statements. They cover
 * per-tenant database work (create, delete, disable, backup, restore) and enabling, disabling or
 * deleting a feature. Each public method reads configuration values, builds a map from placeholder
 * names to values, and passes it with a resource name to GetSnowflakeCommands. That method loads
 * the script, replaces each $NAME with its value and splits the text into statements. The class
 * keeps no state beyond configuration and the logger, so calls are independent of each other.
 */
using Insights.Data.Snowflake.Scripts;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
namespace Insights.Data.Snowflake.Helpers
{
    public class SnowflakeScriptsProvider
    {
        /// <summary>
        /// These must equal the manifest resource names exactly. A moved or renamed script makes
        /// the matching method throw ArgumentException.
        /// </summary>
        private const string CreatePerTenantDbResourceName = "Insights.Data.Snowflake.Scripts.SnowflakePerTenantFeature.CreatePerTenantDb.sql";
        private const string DeletePerTenantDbResourceName = "Insights.Data.Snowflake.Scripts.SnowflakePerTenantFeature.DeletePerTenantDb.sql";
        private const string DisablePerTenantDbResourceName = "Insights.Data.Snowflake.Scripts.SnowflakePerTenantFeature.DisablePerTenantDb.sql";
        private const string BackupPerTenantDbResourceName = "Insights.Data.Snowflake.Scripts.SnowflakePerTenantFeature.BackupPerTenantDb.sql";
        private const string RestorePerTenantDbResourceName = "Insights.Data.Snowflake.Scripts.SnowflakePerTenantFeature.RestorePerTenantDb.sql";
        private const string EnableInsightsFeatureResourceName = "Insights.Data.Snowflake.Scripts.SnowflakeFeatureStatusFeature.EnableFeature.sql";
        private const string DisableInsightsFeatureResourceName = "Insights.Data.Snowflake.Scripts.SnowflakeFeatureStatusFeature.DisableFeature.sql";
        private const string DeleteInsightsFeatureResourceName = "Insights.Data.Snowflake.Scripts.SnowflakeFeatureStatusFeature.DeleteFeature.sql";


        private readonly ILogger log;
        private readonly IConfiguration configuration;

        public SnowflakeScriptsProvider(IConfiguration configuration, ILogger<SnowflakeScriptsProvider> logger)
        {
            this.configuration = configuration;
            log = logger;
        }

        public List<string> GetSnowflakeCommandsForTenantCreation(string tenantKey, string orgId)
        {
            log.LogInformation($"Getting Per Tenant Db Creation commands for tenantKey {tenantKey}, organizationId {orgId} ");

            // The per-customer database is the configured database plus "_" plus the organization
            // id, so database STG and org o1 give STG_o1, matching
            // SnowflakeQueries.GetCustomerDbName. The tenant schema is TENANT_ plus the tenant
            // key.
            string stagingDbName = configuration["Snowflake:database"] + "_" + orgId;
            string warehouse = configuration["Snowflake:warehouse"];
            // A missing timeout, role or Looker role becomes an empty string. The warehouse has no
            // fallback, and a null value passed to string.Replace deletes the placeholder instead
            // of filling it.
            string timeout = configuration["Snowflake:timeout"] ?? "";
            // This is the shared source as database.schema, to which each SOURCE_* entry appends a
            // table name. For example, STG.SRC gives STG.SRC.Jobs.
            string stagingDbFullName = configuration["Snowflake:database"] + "." + configuration["Snowflake:schema"];
            string role = configuration["Snowflake:role"] ?? "";
            string lookerRole = configuration["Snowflake:lookerRole"] ?? "";

            Dictionary<string, string> paramsToReplaceForTenantCreation = new()
            {
                {"LOOKER_ROLE_NAME", lookerRole},
                {"PROV_ROLE", role},
                {"TENANT_ID", tenantKey},
                {"TASK_WAREHOUSE", warehouse},
                {"TASK_TIMEOUT", timeout},
                {"DEST_DB_NAME", stagingDbName},
                {"DEST_SCHEMA_NAME", "TENANT_" + tenantKey},
                {"SOURCE_JOB_EVENTS_TABLE", stagingDbFullName + ".JobEvents"},
                {"SOURCE_JOBS_TABLE", stagingDbFullName + ".Jobs"},
                {"SOURCE_QUEUE_ITEMS_TABLE", stagingDbFullName + ".QueueItems"},
                {"SOURCE_QUEUE_ITEM_EVENTS_TABLE", stagingDbFullName + ".QueueItemEvents"},
                {"SOURCE_LICENSE_LOGS_TABLE", stagingDbFullName + ".LicenseLogs"},
                {"SOURCE_ROBOT_LICENSE_LOGS_TABLE", stagingDbFullName + ".RobotLicenseLogs"},
                {"SOURCE_ROBOT_LOGS_TABLE", stagingDbFullName + ".RobotLogs"},
            };

            return GetSnowflakeCommands(CreatePerTenantDbResourceName, paramsToReplaceForTenantCreation);
        }

        public List<string> GetSnowflakeCommandsForTenantDeletion(string tenantKey, string orgId)
        {
            log.LogInformation($"Getting Per Tenant Db Deletion commands for tenantKey {tenantKey}, organizationId {orgId} ");

            // Deletion and disable need only the customer database and tenant schema. Both are
            // built the same way as at creation, so the names match those passed then.
            string stagingDbName = configuration["Snowflake:database"] + "_" + orgId;

            Dictionary<string, string> paramsToReplaceForTenantDeletion = new()
            {
                {"CUSTOMER_DATABASE", stagingDbName},
                {"TENANT_SCHEMA", "TENANT_" + tenantKey}
            };

            return GetSnowflakeCommands(DeletePerTenantDbResourceName, paramsToReplaceForTenantDeletion);
        }

        public List<string> GetSnowflakeCommandsForTenantDisable(string tenantKey, string orgId)
        {
            log.LogInformation($"Getting Per Tenant Db Disable commands for tenantKey {tenantKey}, organizationId {orgId} ");
            string stagingDbName = configuration["Snowflake:database"] + "_" + orgId;
            // Unlike the other methods, this one does not replace a missing role with an empty
            // string. A null role therefore removes the $PROV_ROLE text.
            string role = configuration["Snowflake:role"];


            Dictionary<string, string> paramsToReplaceAllTenantDisable = new()
            {
                {"PROV_ROLE", role},
                {"CUSTOMER_DATABASE", stagingDbName},
                {"TENANT_SCHEMA", "TENANT_" + tenantKey}
            };

            return GetSnowflakeCommands(DisablePerTenantDbResourceName, paramsToReplaceAllTenantDisable);
        }

        public List<string> GetCommandsForTenantRestore(string tenantKey, string orgId, string tableName)
        {
            log.LogInformation($"Getting Per Tenant Db Backup restore commands for tenantKey {tenantKey}, " +
                $"organizationId {orgId}, tableName {tableName}. ");

            string stagingDbName = configuration["Snowflake:database"] + "_" + orgId;
            string role = configuration["Snowflake:role"] ?? "";

            // Backup and restore fill the same placeholders. The backup table in the BACKUP schema
            // is the tenant key plus "_" plus the table name, so tenant t1 and table
            // PROCESSMETADATA give t1_PROCESSMETADATA, while METADATA keeps the bare table name.
            Dictionary<string, string> paramsToReplaceForTenantRestore = new()
            {
                {"PROV_ROLE", role},
                {"CUSTOMER_DATABASE", stagingDbName},
                {"TENANT_SCHEMA", "TENANT_" + tenantKey},
                {"BACKUP_SCHEMA", SnowflakeConstants.BackupSchemaName },
                {"METADATA", tableName },
                {"TENANT_METADATA", SnowflakeQueries.GetBackupTableName(tenantKey, tableName) }
            };

            return GetSnowflakeCommands(RestorePerTenantDbResourceName, paramsToReplaceForTenantRestore);
        }

        public List<string> GetCommandsForTenantBackup(string tenantKey, string orgId, string tableName)
        {
            log.LogInformation($"Getting Per Tenant Db Backup restore commands for tenantKey {tenantKey}, " +
                $"organizationId {orgId}, tableName {tableName}. ");

            string stagingDbName = configuration["Snowflake:database"] + "_" + orgId;
            string role = configuration["Snowflake:role"] ?? "";

            // Uses the same map as the restore method; only the script resource differs.
            Dictionary<string, string> paramsToReplaceForTenantBackup = new()
            {
                {"PROV_ROLE", role},
                {"CUSTOMER_DATABASE", stagingDbName},
                {"TENANT_SCHEMA", "TENANT_" + tenantKey},
                {"BACKUP_SCHEMA", SnowflakeConstants.BackupSchemaName },
                {"METADATA", tableName },
                {"TENANT_METADATA", SnowflakeQueries.GetBackupTableName(tenantKey, tableName) }
            };

            return GetSnowflakeCommands(BackupPerTenantDbResourceName, paramsToReplaceForTenantBackup);
        }

        public List<string> GetSnowflakeCommandsForEnableFeature(string tenantKey, string organizationId)
        {
            // Feature scripts work on the shared database and schema, not a per-organization
            // database, and receive the organization id and tenant key as values.
            string stagingDbName = configuration["Snowflake:database"];
            string stagingSchemaName = configuration["Snowflake:schema"];
            string role = configuration["Snowflake:role"] ?? "";

            Dictionary<string, string> paramsToReplaceForEnableFeature = new()
            {
                {"PROV_ROLE", role},
                {"ORGANIZATION_ID", organizationId},
                {"TENANT_ID", tenantKey },
                {"DB_NAME", stagingDbName},
                {"SCHEMA_NAME", stagingSchemaName},
            };

            return GetSnowflakeCommands(EnableInsightsFeatureResourceName, paramsToReplaceForEnableFeature);
        }
        public List<string> GetSnowflakeCommandsForDisableFeature(string tenantKey, string organizationId)
        {
            string stagingDbName = configuration["Snowflake:database"];
            string stagingSchemaName = configuration["Snowflake:schema"];
            string role = configuration["Snowflake:role"] ?? "";

            // Uses the same map as GetSnowflakeCommandsForEnableFeature; only the script differs.
            Dictionary<string, string> paramsToReplaceForDisableFeature = new()
            {
                {"PROV_ROLE", role},
                {"ORGANIZATION_ID", organizationId},
                {"TENANT_ID", tenantKey },
                {"DB_NAME", stagingDbName},
                {"SCHEMA_NAME", stagingSchemaName},
            };

            return GetSnowflakeCommands(DisableInsightsFeatureResourceName, paramsToReplaceForDisableFeature);
        }
        public List<string> GetSnowflakeCommandsForDeleteFeature(string tenantKey, string organizationId)
        {
            string stagingDbName = configuration["Snowflake:database"];
            string stagingSchemaName = configuration["Snowflake:schema"];
            string role = configuration["Snowflake:role"] ?? "";

            // Uses the same map as GetSnowflakeCommandsForEnableFeature; only the script differs.
            Dictionary<string, string> paramsToReplaceForDeleteFeature = new()
            {
                {"PROV_ROLE", role},
                {"ORGANIZATION_ID", organizationId},
                {"TENANT_ID", tenantKey },
                {"DB_NAME", stagingDbName},
                {"SCHEMA_NAME", stagingSchemaName},
            };

            return GetSnowflakeCommands(DeleteInsightsFeatureResourceName, paramsToReplaceForDeleteFeature);
        }
        /// <summary>
        /// Loads the script text, substitutes placeholders, then splits the text into statements.
        /// The result is empty only when the script holds nothing but semicolons and whitespace.
        /// </summary>
        private List<string> GetSnowflakeCommands(string resourceName, Dictionary<string, string> paramsToReplace)
        {
            log.LogInformation("The sql Script to be parsed is " + resourceName);

            string sqlCommandScripts = string.Empty;
            try
            {
                using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                using StreamReader reader = new(stream);
                sqlCommandScripts = reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                string message = $"Couldn't find or open the sql file {resourceName}, please double check the file is there";
                log.LogError(ex, message);
                throw new ArgumentException(message, ex);
            }
            log.LogDebug("The sql scripts without parameter replacement is " + sqlCommandScripts);
            // Each key is looked up as $KEY. A key absent from the script only logs a warning, and
            // a placeholder with no key stays in the text unchanged. Replacement is plain text and
            // applies to every occurrence, so a key that began a longer placeholder would rewrite
            // it too; no key here starts another key in its own map.
            foreach (var (key, value) in paramsToReplace)
            {
                if (!sqlCommandScripts.Contains("$" + key))
                {
                    log.LogWarning("Missing key: " + key + " for script " + resourceName);
                    continue;
                }
                sqlCommandScripts = sqlCommandScripts.Replace("$" + key, value);
                log.LogInformation("The parameter " + key + " has been replaced by the value of " + value);
            }

            log.LogDebug("The sql scripts after parameter replacement is " + sqlCommandScripts);

            // Every semicolon ends a statement, including one inside quoted text. Pieces are
            // trimmed and blank ones dropped, so "A;\n B ;\n" gives ["A", "B"].
            return sqlCommandScripts.Split(';')
                                         .Select(str => str.Trim())
                                         .Where(str => !string.IsNullOrEmpty(str))
                                         .ToList();
        }
    }
}
