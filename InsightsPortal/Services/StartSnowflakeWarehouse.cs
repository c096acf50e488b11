/*
 * Builds the ROI start query and points its jobs-table placeholder at the schema-qualified, quoted
 * jobs table. It then binds the tenant id as a string parameter and runs the query through the
 * data accessor. Any exception from these steps is sent to telemetry and swallowed, so callers
 * never see a failure from this method.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Common.Telemetry;
using InsightsPortal.DataAccess;
using InsightsPortal.MetadataContext;

namespace InsightsPortal.Services
{
    /// <summary>
    /// Wakes the Snowflake warehouse with a small query, so that the dashboards' queries do not wait for it.
    /// </summary>
    public class StartSnowflakeWarehouse : IStartSnowflakeWarehouse
    {
        private readonly IDataAccessor _dataAccessor;
        private readonly IQueryCommandFactory _queryCommandFactory;
        private readonly RoiInsightsQuery _roiInsightsQuery;
        private readonly IInsightsQuery _insightsQuery;
        private readonly IInsightsTelemetryClient _telemetryClient;

        public StartSnowflakeWarehouse(IDataAccessor dataAccessor, IQueryCommandFactory queryCommandFactory, RoiInsightsQuery roiInsightsQuery, IInsightsQuery insightsQuery, IInsightsTelemetryClient telemetryClient)
        {
            _dataAccessor = dataAccessor;
            _queryCommandFactory = queryCommandFactory;
            _roiInsightsQuery = roiInsightsQuery;
            _insightsQuery = insightsQuery;
            _telemetryClient = telemetryClient;
        }

        public async Task StartWarehouse(string tenantId)
        {
            try
            {
                // Example: schema S and jobs table J turn @jobsTableName into S."J". The quotes
                // make Snowflake keep J's exact case, while the schema stays unquoted. This is a
                // plain text replacement, so every occurrence is replaced.
                var query = _roiInsightsQuery.Start().Replace("@jobsTableName", $"{_insightsQuery.GetSchema()}.\"{_roiInsightsQuery.GetJobs()}\"");
                QueryCommand command = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, query);
                command.AddParameter(DbType.String, tenantId);

                await _dataAccessor.ExecuteQueryAsync(command);
            }
            catch (Exception ex)
            {
                _telemetryClient.TrackException(ex);
            }
        }
    }
}
