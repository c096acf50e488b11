/*
 * A Quartz job that finds enabled JSON custom fields with no State whose matching robot logs or
 * queue items have all been JSON-processed since the field's settings last changed. It turns on
 * each field's Looker visibility attribute per tenant and then marks those fields Ready. Execute
 * runs the steps in order: the query, one SetVisibilityInBulk call per tenant run concurrently,
 * then UpdateToReadyState. State is set only after every visibility call succeeds, so a failed run
 * leaves State NULL and the same fields are picked up again on the next run.
 */
using InsightsPortal.DataAccess;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Quartz;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace InsightsPortal.JsonCustomFields
{
    /// <summary>
    /// Job to make JSON custom fields visible after they've been imported and processed.
    /// </summary>
    [DisallowConcurrentExecution]
    public class JsonCustomFieldsVisibilityJob : IJob
    {
        private readonly ILookerAttributesHandler _lookerAttributesHandler;
        private readonly IDataAccessor _dataAccessor;
        private readonly IQueryCommandFactory _queryCommandFactory;
        private readonly ILogger<JsonCustomFieldsVisibilityJob> _log;

        public JsonCustomFieldsVisibilityJob(
            ILogger<JsonCustomFieldsVisibilityJob> log,
            ILookerAttributesHandler lookerAttributesHandler,
            IDataAccessor dataAccessor,
            IQueryCommandFactory queryCommandFactory
        )
        {
            _log = log;
            _lookerAttributesHandler = lookerAttributesHandler;
            _dataAccessor = dataAccessor;
            _queryCommandFactory = queryCommandFactory;
        }

        /// <summary>
        /// DisallowConcurrentExecution on the class keeps runs of this job from overlapping. Errors
        /// from any step are logged and swallowed here, so the scheduler sees a completed run and
        /// the next trigger retries.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                var customFieldsToUpdate = await GetCustomFieldsToUpdate();
                // An empty result skips all work, which also keeps UpdateToReadyState from
                // building an empty IN () list.
                if (customFieldsToUpdate.Count > 0)
                {
                    // Rows are grouped by tenant, so (1, A, 10), (2, A, 11), (3, B, 10) give A →
                    // [10, 11] and B → [10]. If any per-tenant call fails, WhenAll throws and no
                    // field is marked Ready.
                    await Task.WhenAll(customFieldsToUpdate
                        .GroupBy(f => f.TenantKey, f => f.LookerVisibilityAttributeId, (k, v) => new { TenantKey = k, LookerVisibilityAttributeIds = v })
                        .Select(o => _lookerAttributesHandler.SetVisibilityInBulk(o.TenantKey, o.LookerVisibilityAttributeIds))
                    );

                    // Every fetched id, across all tenants, is marked in one statement.
                    await UpdateToReadyState(customFieldsToUpdate.Select(o => o.Id));

                    _log.LogInformation($"JsonCustomFieldsVisibilityJob succeeded, {customFieldsToUpdate.Count} updated");
                }
            }
            catch (Exception e)
            {
                _log.LogError(e, $"JsonCustomFieldsVisibilityJob run failed");
            }
        }

        private async Task<List<CustomFieldsToUpdate>> GetCustomFieldsToUpdate()
        {
            try
            {
                // notReady collects tenant/object/field triples that still have ROBOTLOG or QUEUE
                // rows recorded at or before the setting's LastUpdatedTime but not JSON-processed
                // since then. The outer select keeps enabled, State-less settings with no such
                // triple, using the LEFT JOIN plus IS NULL checks as an anti-join. Tenant keys
                // compare case-insensitively through LOWER.
                var query = @"
WITH notReady AS (
	SELECT
		js.ObjectName, js.FieldName, js.TenantKey
	FROM
		[read].RobotLogs rl JOIN [read].JsonSettings js ON 
			LOWER(rl.TenantKey) = LOWER(js.TenantKey) AND
			rl.ProcessName = js.ObjectName
		JOIN [read].JsonLookerMetadata jlm ON js.MetadataId = jlm.Id
	WHERE
		rl.Timestamp <= js.LastUpdatedTime AND 
		(rl.JsonLastUpdatedTime < js.LastUpdatedTime OR rl.JsonLastUpdatedTime IS NULL) AND
		js.[State] IS NULL AND
		jlm.ObjectType = 'ROBOTLOG'
	GROUP BY 
		js.TenantKey, js.ObjectName, js.FieldName

	UNION ALL
	
	SELECT
		js.ObjectName, js.FieldName, js.TenantKey
	FROM
		[read].QueueItems qi JOIN [read].JsonSettings js ON 
			LOWER(qi.TenantKey) = LOWER(js.TenantKey) AND
			qi.QueueName = js.ObjectName
		JOIN [read].JsonLookerMetadata jlm ON js.MetadataId = jlm.Id
	WHERE
		qi.EndProcessing <= js.LastUpdatedTime AND 
		(qi.JsonLastUpdatedTime < js.LastUpdatedTime OR qi.JsonLastUpdatedTime IS NULL) AND
		js.[State] IS NULL AND
		jlm.ObjectType = 'QUEUE'
	GROUP BY 
		js.TenantKey, js.ObjectName, js.FieldName
)
SELECT
    js.Id,
    js.TenantKey,
    jlm.LookerVisibilityAttributeId
FROM
    [read].JsonSettings js JOIN [read].JsonLookerMetadata jlm ON js.MetadataId = jlm.Id
	LEFT JOIN notReady ON LOWER(js.TenantKey) = LOWER(notReady.TenantKey) AND js.ObjectName = notReady.ObjectName AND js.FieldName = notReady.FieldName
WHERE
	js.Enabled = 1 AND
	js.[State] IS NULL AND
	notReady.TenantKey IS NULL AND
	notReady.ObjectName IS NULL
";

                var queryCommand = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, query);
                var jsonResult = await _dataAccessor.ExecuteQueryAsync(queryCommand);
                // The accessor returns the rows as a JSON array string whose column names match
                // CustomFieldsToUpdate's properties.
                return JsonConvert.DeserializeObject<List<CustomFieldsToUpdate>>(jsonResult);
            }
            catch (Exception e)
            {
                _log.LogError(e, "Failed to get custom fields to update");
                // Rethrown after logging so Execute stops before touching Looker; Execute then
                // logs the error again.
                throw;
            }
        }

        private async Task UpdateToReadyState(IEnumerable<int> customFieldIds)
        {
            try
            {
                // nameof yields the literal Ready, so the stored state matches the enum member
                // name. Enabled = 1 is rechecked so a field disabled after the select stays
                // unmarked.
                var commandText = $@"
UPDATE [read].JsonSettings
SET State = '{nameof(JsonEtlStatus.Ready)}'
WHERE
	Enabled = 1 AND
	Id IN ({string.Join(",", customFieldIds)})";

                var queryCommand = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Update, commandText);
                await _dataAccessor.ExecuteNonQueryAsync(queryCommand);
            }
            catch (Exception e)
            {
                _log.LogError(e, "Failed updating to 'Ready' state");
                throw;
            }
        }

        /// <summary>
        /// Row shape for the select; the properties bind by name to the Id, TenantKey and
        /// LookerVisibilityAttributeId columns.
        /// </summary>
        private class CustomFieldsToUpdate
        {
            public int Id { get; set; }
            public string TenantKey { get; set; }
            public long LookerVisibilityAttributeId { get; set; }
        }
    }
}
