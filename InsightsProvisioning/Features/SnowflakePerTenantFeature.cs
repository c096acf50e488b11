/*
 * Creates and removes a tenant's per-tenant Snowflake database. Each operation logs the tenant,
 * asks SnowflakeScriptsProvider for commands built from the tenant and organization ids as
 * strings, and hands them to SnowflakeCommandManager to run. Both operations share the injected
 * provider and manager and keep no other state.
 */
using InsightsProvisioning.Models;
using Insights.Data.Snowflake.Helpers;
using Insights.Data.Snowflake.DataAccess;

namespace InsightsProvisioning.Features;

public class SnowflakePerTenantFeature : IEnableFeature, IDeleteFeature
{
    private readonly ILogger log;
    private readonly SnowflakeScriptsProvider scriptsProvider;
    private readonly SnowflakeCommandManager snowflakeCommandManager;

    public SnowflakePerTenantFeature(SnowflakeScriptsProvider scriptsProvider,
              SnowflakeCommandManager snowflakeCommandManager,
              ILogger<SnowflakePerTenantFeature> logger)
    {
        this.scriptsProvider = scriptsProvider;
        this.snowflakeCommandManager = snowflakeCommandManager;
        this.log = logger;
    }

    public async Task EnableForTenantAsync(TenantInstance tenant)
    {
        log.LogInformation($"Creating per tenant Database for " +
            $"tenant {tenant.TenantId.ToString()}, OrgId {tenant.OrganizationId.ToString()}, action {tenant.Status.ToString()}");

        var createCommands = scriptsProvider.GetSnowflakeCommandsForTenantCreation(tenant.TenantId.ToString(), tenant.OrganizationId.ToString());
        // RunCommands finishes before this method returns, since nothing is awaited; any exception
        // it throws is carried by the returned task rather than thrown at the call.
        snowflakeCommandManager.RunCommands(createCommands);
    }

    /// <summary>
    /// Returns the class name, so renaming the class changes this identifier.
    /// </summary>
    public string GetName() => nameof(SnowflakePerTenantFeature);

    public async Task DeleteForTenantAsync(TenantInstance tenant)
    {
        log.LogInformation($"Deleting per tenant Database for " +
                    $"tenant {tenant.TenantId.ToString()}, OrgId {tenant.OrganizationId.ToString()}, action {tenant.Status.ToString()}");

        var deleteCommands = scriptsProvider.GetSnowflakeCommandsForTenantDeletion(tenant.TenantId.ToString(), tenant.OrganizationId.ToString());
        // As in enabling, the commands run to completion before the returned task completes.
        snowflakeCommandManager.RunCommands(deleteCommands);
    }
}
