/*
 * Updates a tenant's Insights feature flag in Snowflake. For enable, disable and delete,
 * SnowflakeScriptsProvider builds the statements from the tenant and organization ids, and
 * SnowflakeCommandManager runs them. Log lines come before and after each run. The three
 * operations differ only in which provider method produces the statements.
 */
using Insights.Data.Snowflake.DataAccess;
using Insights.Data.Snowflake.Helpers;
using InsightsProvisioning.Models;
using InsightsProvisioning.Services;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace InsightsProvisioning.Features
{
    public class SnowflakeFeatureStatusFeature : IEnableFeature, IDisableFeature, IDeleteFeature
    {
        private readonly ILogger log;
        private readonly SnowflakeScriptsProvider scriptsProvider;
        private readonly SnowflakeCommandManager snowflakeCommandManager;

        public SnowflakeFeatureStatusFeature(
            SnowflakeScriptsProvider scriptsProvider, 
            SnowflakeCommandManager snowflakeCommandManager,
            ILogger<SnowflakeFeatureStatusFeature> logger)
        {
            this.scriptsProvider = scriptsProvider;
            this.snowflakeCommandManager = snowflakeCommandManager;
            this.log = logger;
        }

        public async Task EnableForTenantAsync(TenantInstance tenant)
        {
            // The logged action comes from tenant.Status, not from which of the three methods was
            // called.
            log.LogInformation("Updating Insights Feature (flag) for " +
                              $"tenant {tenant.TenantId.ToString()}, OrgId {tenant.OrganizationId.ToString()}, action {tenant.Status.ToString()}");


            // Both ids are passed as strings, tenant id first and organization id second.
            var statements = scriptsProvider.GetSnowflakeCommandsForEnableFeature(
                tenant.TenantId.ToString(),
                tenant.OrganizationId.ToString());

            // RunCommands is not awaited, and the "updated" message is logged only if it returns
            // without throwing.
            snowflakeCommandManager.RunCommands(statements);
            log.LogInformation("Insights Feature (flag) updated");
        }

        public async Task DisableForTenantAsync(TenantInstance tenant)
        {
            log.LogInformation("Updating Insights Feature (flag) for " +
                              $"tenant {tenant.TenantId.ToString()}, OrgId {tenant.OrganizationId.ToString()}, action {tenant.Status.ToString()}");

            var statements = scriptsProvider.GetSnowflakeCommandsForDisableFeature(
                tenant.TenantId.ToString(),
                tenant.OrganizationId.ToString());

            snowflakeCommandManager.RunCommands(statements);
            log.LogInformation("Insights Feature (flag) updated");
        }

        public async Task DeleteForTenantAsync(TenantInstance tenant)
        {
            log.LogInformation("Updating Insights Feature (flag) for " +
                              $"tenant {tenant.TenantId.ToString()}, OrgId {tenant.OrganizationId.ToString()}, action {tenant.Status.ToString()}");

            // Delete asks the provider for its own delete statements rather than reusing the
            // disable ones.
            var statements = scriptsProvider.GetSnowflakeCommandsForDeleteFeature(
                tenant.TenantId.ToString(),
                tenant.OrganizationId.ToString());

            snowflakeCommandManager.RunCommands(statements);
            log.LogInformation("Insights Feature (flag) updated");
        }

        public string GetName()
        {
            return "SnowflakeFeatureStatusFeature";
        }
    }
}
