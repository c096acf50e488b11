namespace OrchestratorCommon.Orchestrator.Factory
{
    public interface IOrchClientFactory
    {
        ISettingsClient GetSettingsClientAsync(string url, string tenantKey);

        ITenantsClient GetTenantsClientAsync(string url);

        IHostLicensesClient GetHostLicenseClientAsync(string url);
    }
}
