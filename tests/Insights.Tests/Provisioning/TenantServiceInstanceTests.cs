/*
 * Exercises the provisioning service end to end through one shared ProvisioningHost. Tests create,
 * disable, enable and delete an insights instance over the HTTP API and wait for the run that
 * follows. Each outcome is then checked in three places: the API's status field, the OMS client's
 * service status and the tenant feature map read back through TenantManager. Other tests run the
 * retry, telemetry and orchestrator-tenant jobs directly against seeded TenantInstance rows. The
 * rest check single pieces: the schema statement, the Data Factory feature and DTO serialization.
 * Every test makes fresh GUIDs, so its tenants differ from any left on the shared host by other
 * tests.
 */
using System.Net;
using System.Net.Http.Json;
using Insights.Data.Snowflake.DataAccess;
using Insights.Data.Snowflake.Scripts;
using InsightsProvisioning.Dto;
using InsightsProvisioning.Features;
using InsightsProvisioning.Jobs;
using InsightsProvisioning.Models;
using InsightsProvisioning.OMS;
using InsightsProvisioning.Workers;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.Azure.Management.DataFactory;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Util.Telemetry;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Xunit;

namespace Insights.Tests.Provisioning
{
    /// <summary>The stand-ins keep their tenants and users in static state: these tests run alone.</summary>
    [CollectionDefinition(nameof(TenantServiceInstanceTests), DisableParallelization = true)]
    public class StandInsCollection
    {
    }

    /// <summary>
    /// The collection name must be the same nameof string as the CollectionDefinition above, or
    /// this class is not put in the non-parallel collection.
    /// </summary>
    [Collection(nameof(TenantServiceInstanceTests))]
    public class TenantServiceInstanceTests : IClassFixture<ProvisioningHost>
    {
        private const string Instances = "api/tenantserviceinstances";
        /// <summary>
        /// One host per test class (IClassFixture), so its API, services and recorded telemetry
        /// carry over from test to test.
        /// </summary>
        private readonly ProvisioningHost _host;

        public TenantServiceInstanceTests(ProvisioningHost host)
        {
            _host = host;
        }

        private async Task<(Guid Organization, Guid Tenant)> CreateAsync()
        {
            // New ids on every call keep each test's tenant apart from the others on the shared
            // host.
            var (organization, tenant) = (Guid.NewGuid(), Guid.NewGuid());
            // The POST must answer 201 Created, and the run it starts must reach FINISHED before
            // the ids are handed back, so callers start from a fully provisioned instance.
            var response = await _host.Api.PostAsJsonAsync(Instances, new { tenantId = tenant, organizationId = organization, serviceType = "insights" });
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            Assert.Equal(ProvisioningStatus.FINISHED, (await _host.WaitForRunAsync(tenant)).State);
            return (organization, tenant);
        }

        /// <summary>
        /// Reads the "status" member of the GET response as text, for example "ENABLED"; a tenant
        /// without an instance makes the GET throw instead of returning.
        /// </summary>
        private async Task<string> StatusAsync(Guid tenant) =>
            (await _host.Api.GetFromJsonAsync<Dictionary<string, object>>($"{Instances}/insights/{tenant}"))["status"].ToString();

        private Task<ServiceStatus> OmsStatusAsync(Guid organization, Guid tenant) =>
            _host.Get<IOmsClient>().GetTenantServiceStatusAsync(organization, tenant, "insights");

        private async Task<string> FeatureStatusAsync(Guid tenant)
        {
            // TenantManager is built from the host's configuration and Snowflake command manager,
            // and its map is keyed by the tenant id's string form.
            var features = await new TenantManager(_host.Get<IConfiguration>(), _host.Get<SnowflakeCommandManager>()).GetTenantKeyOrgIdMapAsync();
            // Returns null when the tenant has no entry, which is how the delete test shows the
            // feature row is gone.
            return features.TryGetValue(tenant.ToString(), out var feature) ? feature.Status : null;
        }

        [Fact]
        public async Task CreateRunsTheEnableFeatures()
        {
            var (organization, tenant) = await CreateAsync();

            // The same enable shows up as "ENABLED" in the API, as Enabled in OMS and as "enabled"
            // in the feature map.
            Assert.Equal("ENABLED", await StatusAsync(tenant));
            Assert.Equal(ServiceStatus.Enabled, await OmsStatusAsync(organization, tenant));
            Assert.Equal("enabled", await FeatureStatusAsync(tenant));
        }

        [Fact]
        public async Task UnknownTenantIsNotFound()
        {
            // A random id that was never created must give 404 rather than an empty instance.
            Assert.Equal(HttpStatusCode.NotFound, (await _host.Api.GetAsync($"{Instances}/insights/{Guid.NewGuid()}")).StatusCode);
        }

        [Fact]
        public async Task DisableAndEnableAgain()
        {
            var (organization, tenant) = await CreateAsync();

            await _host.Api.PatchAsJsonAsync($"{Instances}/insights/{tenant}", new { status = "DISABLED" });
            // WaitForRunAsync gives back the record after the run, so Status holds the result of
            // the PATCH.
            Assert.Equal(ServiceInstanceStatus.DISABLED, (await _host.WaitForRunAsync(tenant)).Status);
            Assert.Equal(ServiceStatus.Disabled, await OmsStatusAsync(organization, tenant));
            Assert.Equal("disabled", await FeatureStatusAsync(tenant));

            await _host.Api.PatchAsJsonAsync($"{Instances}/insights/{tenant}", new { status = "ENABLED" });
            Assert.Equal(ServiceInstanceStatus.ENABLED, (await _host.WaitForRunAsync(tenant)).Status);
            Assert.Equal("enabled", await FeatureStatusAsync(tenant));
        }

        [Fact]
        public async Task DeleteRunsTheDeleteFeatures()
        {
            var (organization, tenant) = await CreateAsync();

            // DELETE is sent with an empty JSON object as its body, which HttpClient.DeleteAsync
            // cannot send.
            var response = await _host.Api.SendAsync(new HttpRequestMessage(HttpMethod.Delete, $"{Instances}/insights/{tenant}") { Content = JsonContent.Create(new { }) });

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(ServiceInstanceStatus.DELETED, (await _host.WaitForRunAsync(tenant)).Status);
            // Once deleted, the OMS client has no status for the tenant and throws
            // InvalidOperationException instead of returning one.
            await Assert.ThrowsAsync<InvalidOperationException>(() => OmsStatusAsync(organization, tenant));
            Assert.Null(await FeatureStatusAsync(tenant));
        }

        [Fact]
        public async Task FailedAndInterruptedRunsAreRetriedAsOmsSays()
        {
            // Every row asks for enable and was last updated an hour ago, earlier than the time
            // later passed to RerunPendingTasks.
            TenantInstance Instance(ProvisioningStatus state) => new()
            {
                TenantId = Guid.NewGuid(), OrganizationId = Guid.NewGuid(), ServiceType = "insights",
                Status = ServiceInstanceStatus.ENABLE_REQUESTED, State = state, LastUpdatetime = DateTime.UtcNow.AddHours(-1),
            };
            // Three rows failed recoverably and one was left RUNNING; what OMS holds for each
            // decides the outcome: "Creating", "Enabled", nothing at all (unknown) and
            // "Provisioning".
            var (creating, enabled, unknown, interrupted) =
                (Instance(ProvisioningStatus.FAILED_RECOVERABLE), Instance(ProvisioningStatus.FAILED_RECOVERABLE), Instance(ProvisioningStatus.FAILED_RECOVERABLE), Instance(ProvisioningStatus.RUNNING));
            var oms = _host.Get<IOmsClient>();
            await oms.UpdateServiceStatus(creating.OrganizationId, creating.TenantId, "insights", "Creating", null);
            await oms.UpdateServiceStatus(enabled.OrganizationId, enabled.TenantId, "insights", "Enabled", null);
            await oms.UpdateServiceStatus(interrupted.OrganizationId, interrupted.TenantId, "insights", "Provisioning", null);
            await _host.SeedAsync(creating, enabled, unknown, interrupted);

            await new RetryFailedProvisioningTasksJob(_host.Get<IProvisioningWorker>(), NullLogger<RetryFailedProvisioningTasksJob>.Instance).Execute(null);

            // Outcomes after the retry job: an OMS "Creating" row is enabled and finished, an OMS
            // "Enabled" row turns unrecoverable, and a row OMS has no record of is deleted.
            Assert.Equal((ServiceInstanceStatus.ENABLED, ProvisioningStatus.FINISHED), Outcome(await _host.FindAsync(creating.TenantId)));
            Assert.Equal(ProvisioningStatus.FAILED_UNRECOVERABLE, (await _host.FindAsync(enabled.TenantId)).State);
            Assert.Equal((ServiceInstanceStatus.DELETED, ProvisioningStatus.FINISHED), Outcome(await _host.FindAsync(unknown.TenantId)));
            // The retry job leaves the RUNNING row alone; only RerunPendingTasks below picks it
            // up.
            Assert.Equal(ProvisioningStatus.RUNNING, (await _host.FindAsync(interrupted.TenantId)).State);

            // The cast is needed because RerunPendingTasks is called on BaseProvisioningWorker,
            // not on IProvisioningWorker.
            await ((BaseProvisioningWorker)_host.Get<IProvisioningWorker>()).RerunPendingTasks(DateTime.UtcNow);

            Assert.Equal((ServiceInstanceStatus.ENABLED, ProvisioningStatus.FINISHED), Outcome(await _host.FindAsync(interrupted.TenantId)));
        }

        [Fact]
        public async Task TelemetryJobCountsTheInstancesByStatusAndState()
        {
            // A private in-memory database named by a new GUID, so the job counts exactly these
            // seven rows and none of the host's.
            var context = new TenantInstanceContext(new DbContextOptionsBuilder<TenantInstanceContext>().UseInMemoryDatabase(Guid.NewGuid().ToString()).Options);
            foreach (var (status, state) in new[]
            {
                (ServiceInstanceStatus.ENABLED, ProvisioningStatus.FINISHED), (ServiceInstanceStatus.ENABLED, ProvisioningStatus.FINISHED),
                (ServiceInstanceStatus.ENABLED, ProvisioningStatus.RUNNING), (ServiceInstanceStatus.ENABLE_REQUESTED, ProvisioningStatus.PENDING),
                (ServiceInstanceStatus.DELETED, ProvisioningStatus.FINISHED), (ServiceInstanceStatus.DELETED, ProvisioningStatus.FAILED_RECOVERABLE),
                (ServiceInstanceStatus.DISABLED, ProvisioningStatus.FAILED_UNRECOVERABLE),
            })
            {
                context.Add(new TenantInstance { TenantId = Guid.NewGuid(), OrganizationId = Guid.NewGuid(), ServiceType = "insights", Status = status, State = state });
            }
            await context.SaveChangesAsync();

            await new TelemetryJob(context, _host.Get<ITelemetryClient>()).Execute(null);
            // Flush pushes what the TelemetryClient has buffered, so the metrics are in Sent
            // before they are read.
            _host.Get<TelemetryClient>().Flush();

            // Last takes the newest metric of that name, as the shared host may already hold one
            // from an earlier run of the job.
            double Metric(string name) => _host.Telemetry.Sent.OfType<MetricTelemetry>().Last(m => m.Name == name).Sum;
            // Traced from the seven rows: 7 in total; 2 enabled (only the two ENABLED/FINISHED); 1
            // deleted (DELETED/FINISHED); 1 recoverable and 1 terminal failure (the
            // DELETED/FAILED_RECOVERABLE and DISABLED/FAILED_UNRECOVERABLE rows); 2 in progress
            // (ENABLED/RUNNING and ENABLE_REQUESTED/PENDING).
            Assert.Equal(new double[] { 7, 2, 1, 1, 1, 2 },
                new[] { "ProvisionedTenants", "EnabledTenants", "DeletedTenants", "RecoverableFailedTenants", "TerminalFailedTenants", "InProgressTenants" }.Select(Metric));
        }

        [Fact]
        public async Task OrchestratorTenantJobProvisionsTheTenantsWithInsightsEnabled()
        {
            var disabled = ProvisioningHost.DisabledTenant;
            // DisabledTenant starts as an enabled, finished instance, so the job has to change it;
            // its organization id is the tenant id itself.
            await _host.SeedAsync(new TenantInstance
            {
                TenantId = disabled, OrganizationId = disabled, ServiceType = "insights", Status = ServiceInstanceStatus.ENABLED, State = ProvisioningStatus.FINISHED,
            });
            // The job is resolved in its own scope so its scoped services are created and released
            // with it.
            using var scope = _host.Services.CreateScope();

            using (var job = ActivatorUtilities.CreateInstance<OrchestratorTenantJob>(scope.ServiceProvider))
            {
                await job.Execute(null);
            }

            Assert.Equal((ServiceInstanceStatus.ENABLED, ProvisioningStatus.FINISHED), Outcome(await _host.WaitForRunAsync(ProvisioningHost.EnabledTenant)));
            // After the job, EnabledTenant is enabled and finished, and DisabledTenant's instance
            // is deleted.
            Assert.Equal((ServiceInstanceStatus.DELETED, ProvisioningStatus.FINISHED), Outcome(await _host.WaitForRunAsync(disabled)));
        }

        [Fact]
        public void TheCreateSchemaStatementRunsTwice()
        {
            var commands = _host.Get<SnowflakeCommandManager>();
            // Running the formatted statement twice for the same schema passes only if the second
            // run does not throw.
            commands.RunCommand(string.Format(SnowflakeQueries.CreateSchema, "STAGING_TEST"));
            commands.RunCommand(string.Format(SnowflakeQueries.CreateSchema, "STAGING_TEST"));
        }

        [Fact]
        public async Task ADataFactoryRunThatCannotStartFailsTheEnable()
        {
            // Only the resource group and factory name are configured; the feature reads them from
            // the "DataFactory" section.
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["DataFactory:resourceGroup"] = "insights", ["DataFactory:dataFactoryName"] = "insights" }).Build();
            var feature = new DataFactoryFeature(configuration, _host.Get<IDataFactoryManagementClient>(), NullLogger<DataFactoryFeature>.Instance);

            // The instance carries nothing but a TenantId, and enabling it is expected to fail
            // with the REST client's ValidationException.
            await Assert.ThrowsAsync<Microsoft.Rest.ValidationException>(() => feature.EnableForTenantAsync(new TenantInstance { TenantId = Guid.NewGuid() }));
        }

        [Fact]
        public void TheDtosWriteTheStatusByName()
        {
            // JsonConvert must write the enum as its name, not as its number, in both DTOs.
            Assert.Contains("\"Status\":\"ENABLED\"", JsonConvert.SerializeObject(new TenantServiceInstanceDto { Status = ServiceInstanceStatus.ENABLED }));
            Assert.Contains("\"Status\":\"DISABLED\"", JsonConvert.SerializeObject(new TenantServiceInstanceUpdateDto { Status = ServiceInstanceStatus.DISABLED }));
        }

        /// <summary>
        /// Pairs Status and State so a single Assert.Equal checks both.
        /// </summary>
        private static (ServiceInstanceStatus, ProvisioningStatus) Outcome(TenantInstance instance) => (instance.Status, instance.State);
    }
}
