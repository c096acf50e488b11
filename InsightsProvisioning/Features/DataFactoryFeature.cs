/*
 * Starts an Azure Data Factory pipeline run when a tenant is enabled. Each call reads the
 * factory's resource group, factory name and pipeline name from configuration. The run receives
 * the tenant id and a fixed 30-day warm-start value as parameters. Only enabling is implemented,
 * and the method returns once the run has been created, without waiting for it to finish.
 */
using InsightsProvisioning.Models;
using Microsoft.Azure.Management.DataFactory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace InsightsProvisioning.Features
{
    public class DataFactoryFeature : IEnableFeature 
    {
        /// <summary>
        /// Sent as the warmstartDays pipeline parameter; it is static and not readonly, so a change
        /// here affects every instance.
        /// </summary>
        private static int DefaultWarmStartDays = 30;

        protected readonly ILogger log;
        private readonly IConfiguration configuration;
        private readonly IDataFactoryManagementClient client;

        public DataFactoryFeature(IConfiguration configuration, IDataFactoryManagementClient client, ILogger<DataFactoryFeature> logger)
        {
            this.configuration = configuration;
            this.client = client;
            this.log = logger;
        }

        public async Task EnableForTenantAsync(TenantInstance tenant)
        {

            var dataFactoryResourceGroup = configuration["DataFactory:resourceGroup"];
            var dataFactoryName = configuration["DataFactory:dataFactoryName"];
            var dataFactoryPipelineName = configuration["DataFactory:pipelineName"];

            log.LogInformation($"Using DF {dataFactoryName} from resource group {dataFactoryResourceGroup} and running pipeline {dataFactoryPipelineName}");

            var parameters = new Dictionary<string, object>();
            parameters.Add("tenantId", tenant.TenantId);
            parameters.Add("warmstartDays", DefaultWarmStartDays);

            // string.Join formats each dictionary entry as a KeyValuePair, e.g. "[tenantId, <id>],
            // [warmstartDays, 30]".
            log.LogInformation($"Starting DataFactory pipeline with parameters " + string.Join(", ", parameters));
            try
            {
                // The call returns the HTTP response wrapper, and its RequestId and Body.RunId are
                // logged so the created run can be traced in Data Factory.
                var dfPipelineRun = await this.client.Pipelines.CreateRunWithHttpMessagesAsync(
                  dataFactoryResourceGroup,
                  dataFactoryName,
                  dataFactoryPipelineName,
                  parameters: parameters);

                log.LogInformation($"DataFactory Pipeline run has been started with request Id {dfPipelineRun.RequestId} and run Id {dfPipelineRun.Body.RunId}");

            }
            catch (Exception ex)
            {

                log.LogError(ex, $"Failed to trigger DataFactory Pipeline");
                // Rethrowing after logging lets the caller see the failure and handle it.
                throw;
            }
        }

        public string GetName()
        {
            return "DataFactory";
        }
    }
}
