/*
 * Validates, stores and reads per-tenant metadata for processes and queues (a time in minutes, a
 * cost per hour and ten numeric custom values), plus the custom field definitions that label those
 * values. Every statement is a SQL template from RoiInsightsQuery run through the data accessor.
 * EnsureMetadataPayload normalizes entries in place, turning missing values into 1.0 and throwing
 * on values outside the allowed range. UpdateMetadataAsync does not call it, so values reach the
 * insert unchecked unless the caller ran it first. UpdateMetadataAsync keeps only entries whose
 * names the tenant already has, writes them with one multi-row insert and then runs a dedup
 * delete. Every query passes through GenerateQueryText, which puts schema-qualified names in place
 * of table placeholders, and every read turns the accessor's JSON string into objects with
 * Newtonsoft.Json.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using InsightsPortal.DataAccess;
using DbType = System.Data.DbType;
using Newtonsoft.Json.Linq;
using System;

using Microsoft.ApplicationInsights.DataContracts;
using Common.Telemetry;
using Microsoft.Extensions.Configuration;

namespace InsightsPortal.MetadataContext

{
    /// <summary>
    /// All SQL is bound positionally: AddParameter takes no name, so the order and number of
    /// AddParameter calls in each method must match the placeholders in the template that method
    /// uses.
    /// </summary>
    public class MetadataHandler : IMetadataHandler
    {
        private readonly IDataAccessor _dataAccessor;
        private readonly IInsightsTelemetryClient _telemetryClient;
        private readonly IConfiguration _configuration;
        private readonly IQueryCommandFactory _queryCommandFactory;
        /// <summary>
        /// Supplies the SQL templates, the table names used by GenerateQueryText and the column
        /// keys read from name queries.
        /// </summary>
        private readonly RoiInsightsQuery _roiInsightsQuery;
        /// <summary>
        /// Supplies the schema name and the text of numbered argument placeholders for the
        /// multi-row insert.
        /// </summary>
        private readonly IInsightsQuery _insightsQuery;

        /// <summary>
        /// Substituted by ValidateValue when a time is null, so a missing time is stored as 1.0.
        /// </summary>
        private const double DefaultManualTime = 1.0;
        private const double DefaultCost = 1.0;
        private const double DefaultCustomFieldValue = 1.0;
        /// <summary>
        /// Both bounds are inclusive, checked in EnsureValueInRange, so 0 and 9.99999999999e9 are
        /// accepted and any negative number is rejected.
        /// </summary>
        private readonly (double min, double max) _timeRange = new(0, 9.99999999999e9);
        private readonly (double min, double max) _costRange = new(0, 9.99999999999e9);
        private readonly (double min, double max) _customFieldRange = new(0, 9.99999999999e9);

        public MetadataHandler(IConfiguration configuration, IDataAccessor dataAccessor, IInsightsTelemetryClient telemetryClient, IQueryCommandFactory queryCommandFactory, RoiInsightsQuery roiInsightsQuery, IInsightsQuery insightsQuery)
        {
            _dataAccessor = dataAccessor;
            _telemetryClient = telemetryClient;
            _configuration = configuration;

            _queryCommandFactory = queryCommandFactory;
            _roiInsightsQuery = roiInsightsQuery;
            _insightsQuery = insightsQuery;
        }

        /// <summary>
        /// Mutates the entries in place, so the caller's list holds the defaulted values
        /// afterwards. The first invalid entry throws, and entries before it stay normalized. An
        /// empty list does nothing, and a null list throws from the foreach.
        /// </summary>
        public void EnsureMetadataPayload<T>(List<T> payload, MetadataType metadataType)
        {
            foreach (var entry in payload)
            {
                ValidateMetadataEntry(metadataType, entry);
            }
        }

        /// <summary>
        /// A case applies only when metadataType and T agree exactly: T is compared with typeof, so
        /// a derived type or a mismatched pair falls through to the InvalidCastException at the
        /// end.
        /// </summary>
        private void ValidateMetadataEntry<T>(MetadataType metadataType, T entry)
        {
            switch (metadataType)
            {
                case MetadataType.ProcessMetadata:
                    {
                        if (typeof(T) == typeof(ProcessMetadataEntry))
                        {
                            var processMetadata = entry as ProcessMetadataEntry;
                            // T is exactly ProcessMetadataEntry here, so the cast can only yield
                            // null when the entry itself is null.
                            if (processMetadata == null)
                                throw new NullReferenceException("The entry is empty");

                            // Each nullable value is replaced through ValidateValue: null becomes
                            // its default, 30 stays 30, and -5 throws ArgumentOutOfRangeException,
                            // leaving the properties before it already rewritten.
                            processMetadata.ProcessTimeInMinutes = ValidateValue(processMetadata.ProcessTimeInMinutes, _timeRange, DefaultManualTime);
                            processMetadata.CostPerHour = ValidateValue(processMetadata.CostPerHour, _costRange, DefaultCost);
                            processMetadata.Field1Value = ValidateValue(processMetadata.Field1Value, _customFieldRange, DefaultCustomFieldValue);
                            processMetadata.Field2Value = ValidateValue(processMetadata.Field2Value, _customFieldRange, DefaultCustomFieldValue);
                            processMetadata.Field3Value = ValidateValue(processMetadata.Field3Value, _customFieldRange, DefaultCustomFieldValue);
                            processMetadata.Field4Value = ValidateValue(processMetadata.Field4Value, _customFieldRange, DefaultCustomFieldValue);
                            processMetadata.Field5Value = ValidateValue(processMetadata.Field5Value, _customFieldRange, DefaultCustomFieldValue);
                            processMetadata.Field6Value = ValidateValue(processMetadata.Field6Value, _customFieldRange, DefaultCustomFieldValue);
                            processMetadata.Field7Value = ValidateValue(processMetadata.Field7Value, _customFieldRange, DefaultCustomFieldValue);
                            processMetadata.Field8Value = ValidateValue(processMetadata.Field8Value, _customFieldRange, DefaultCustomFieldValue);
                            processMetadata.Field9Value = ValidateValue(processMetadata.Field9Value, _customFieldRange, DefaultCustomFieldValue);
                            processMetadata.Field10Value = ValidateValue(processMetadata.Field10Value, _customFieldRange, DefaultCustomFieldValue);


                            // Returning skips the throw after the switch; the break below is
                            // reached only on a type mismatch.
                            return;
                        }
                        break;
                    }
                case MetadataType.QueueMetadata:
                    {
                        if (typeof(T) == typeof(QueueMetadataEntry))
                        {
                            var queueMetadata = entry as QueueMetadataEntry;
                            if (queueMetadata == null)
                                throw new NullReferenceException("The entry is empty");

                            // Same rules as the process case: time and cost get 1.0 when null, and
                            // the ten custom values share the custom field range and default.
                            queueMetadata.QueueTimeInMinutes = ValidateValue(queueMetadata.QueueTimeInMinutes, _timeRange, DefaultManualTime);
                            queueMetadata.CostPerHour = ValidateValue(queueMetadata.CostPerHour, _costRange, DefaultCost);
                            queueMetadata.Field1Value = ValidateValue(queueMetadata.Field1Value, _customFieldRange, DefaultCustomFieldValue);
                            queueMetadata.Field2Value = ValidateValue(queueMetadata.Field2Value, _customFieldRange, DefaultCustomFieldValue);
                            queueMetadata.Field3Value = ValidateValue(queueMetadata.Field3Value, _customFieldRange, DefaultCustomFieldValue);
                            queueMetadata.Field4Value = ValidateValue(queueMetadata.Field4Value, _customFieldRange, DefaultCustomFieldValue);
                            queueMetadata.Field5Value = ValidateValue(queueMetadata.Field5Value, _customFieldRange, DefaultCustomFieldValue);
                            queueMetadata.Field6Value = ValidateValue(queueMetadata.Field6Value, _customFieldRange, DefaultCustomFieldValue);
                            queueMetadata.Field7Value = ValidateValue(queueMetadata.Field7Value, _customFieldRange, DefaultCustomFieldValue);
                            queueMetadata.Field8Value = ValidateValue(queueMetadata.Field8Value, _customFieldRange, DefaultCustomFieldValue);
                            queueMetadata.Field9Value = ValidateValue(queueMetadata.Field9Value, _customFieldRange, DefaultCustomFieldValue);
                            queueMetadata.Field10Value = ValidateValue(queueMetadata.Field10Value, _customFieldRange, DefaultCustomFieldValue);

                            return;
                        }
                        break;
                    }
            }

            // Reached for any other metadataType and for an entry type that does not match its
            // case.
            throw new InvalidCastException("The data entry is not ProcessMetadata or QueueMetadata");
        }

        /// <summary>
        /// Returns false only for an unsupported metadataType or a failed insert. It returns true
        /// when nothing is left to write, and also when the insert succeeded even if the dedup step
        /// failed.
        /// </summary>
        public async Task<bool> UpdateMetadataAsync<T>(string accountId, string tenantId, List<T> metadata, MetadataType metadataType)
        {
            if (metadataType != MetadataType.ProcessMetadata && metadataType != MetadataType.QueueMetadata)
            {
                _telemetryClient.TrackTrace($"Invalid metadata type: {metadataType}", SeverityLevel.Warning);
                return false;
            }
            _telemetryClient.TrackTrace($"Update {metadataType} Metadata for tenantkey {tenantId}");

            List<string> insertPlaceHolder = new();

            // Created with no text, because the VALUES groups can only be built once the number of
            // parameters is known (set at the end of the build).
            QueryCommand insertCommand = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Insert, null);

            string query;
            if (metadataType == MetadataType.QueueMetadata)
            {
                // The as-cast yields null for entries of another type; the name filter below then
                // drops them.
                var queueMetadata = metadata.Select<T, QueueMetadataEntry>(x => x as QueueMetadataEntry);

                var queueNames = await GetQueueNamesAsync(tenantId);
                // Names are compared with List<string>.Contains, an exact, case-sensitive match.
                // Entries naming a queue the tenant does not have are dropped without error, and
                // duplicates in the payload are all kept.
                var validQueueMetadata = queueMetadata.Where(x => queueNames.Contains(x?.QueueName)).ToList();

                // With nothing valid the method returns true without touching the database, so no
                // insert and no dedup run.
                if (validQueueMetadata.Count == 0)
                {
                    return true;
                }

                _telemetryClient.TrackTrace($"Updating QueueMetadata: valid QueueMetadata entries: {validQueueMetadata.Count}");

                // Each row adds exactly 14 parameters in this order: tenant, name, time, cost,
                // then Field1 to Field10. The placeholder loop below divides by 14, so adding a
                // column means changing both places and the template.
                foreach (var queueMetadataEntry in validQueueMetadata)
                {
                    insertCommand.AddParameter(DbType.String, tenantId);
                    insertCommand.AddParameter(DbType.String, queueMetadataEntry.QueueName);
                    insertCommand.AddParameter(DbType.Double, queueMetadataEntry.QueueTimeInMinutes);
                    insertCommand.AddParameter(DbType.Double, queueMetadataEntry.CostPerHour);
                    insertCommand.AddParameter(DbType.Double, queueMetadataEntry.Field1Value);
                    insertCommand.AddParameter(DbType.Double, queueMetadataEntry.Field2Value);
                    insertCommand.AddParameter(DbType.Double, queueMetadataEntry.Field3Value);
                    insertCommand.AddParameter(DbType.Double, queueMetadataEntry.Field4Value);
                    insertCommand.AddParameter(DbType.Double, queueMetadataEntry.Field5Value);
                    insertCommand.AddParameter(DbType.Double, queueMetadataEntry.Field6Value);
                    insertCommand.AddParameter(DbType.Double, queueMetadataEntry.Field7Value);
                    insertCommand.AddParameter(DbType.Double, queueMetadataEntry.Field8Value);
                    insertCommand.AddParameter(DbType.Double, queueMetadataEntry.Field9Value);
                    insertCommand.AddParameter(DbType.Double, queueMetadataEntry.Field10Value);
                }

                // The template text is followed directly by the row tuples built below, so it must
                // end where a VALUES list can continue.
                query = GenerateQueryText(_roiInsightsQuery.AddQueueMetadataSingleDb());
            }
            else
            {
                var processMetadata = metadata.Select<T, ProcessMetadataEntry>(x => x as ProcessMetadataEntry);

                var processNames = await GetProcessNamesAsync(tenantId);
                var validProcessMetadata = processMetadata.Where(x => processNames.Contains(x?.ProcessName)).ToList();

                if (validProcessMetadata.Count == 0)
                {
                    return true;
                }

                _telemetryClient.TrackTrace($"Updating ProcessMetadata: valid ProcessMetadata entries: {validProcessMetadata.Count}");

                foreach (var processMetadataEntry in validProcessMetadata)
                {
                    insertCommand.AddParameter(DbType.String, tenantId);
                    insertCommand.AddParameter(DbType.String, processMetadataEntry.ProcessName);
                    insertCommand.AddParameter(DbType.Double, processMetadataEntry.ProcessTimeInMinutes);
                    insertCommand.AddParameter(DbType.Double, processMetadataEntry.CostPerHour);
                    insertCommand.AddParameter(DbType.Double, processMetadataEntry.Field1Value);
                    insertCommand.AddParameter(DbType.Double, processMetadataEntry.Field2Value);
                    insertCommand.AddParameter(DbType.Double, processMetadataEntry.Field3Value);
                    insertCommand.AddParameter(DbType.Double, processMetadataEntry.Field4Value);
                    insertCommand.AddParameter(DbType.Double, processMetadataEntry.Field5Value);
                    insertCommand.AddParameter(DbType.Double, processMetadataEntry.Field6Value);
                    insertCommand.AddParameter(DbType.Double, processMetadataEntry.Field7Value);
                    insertCommand.AddParameter(DbType.Double, processMetadataEntry.Field8Value);
                    insertCommand.AddParameter(DbType.Double, processMetadataEntry.Field9Value);
                    insertCommand.AddParameter(DbType.Double, processMetadataEntry.Field10Value);
                }

                query = GenerateQueryText(_roiInsightsQuery.AddProcessMetadataSingleDb());
            }

            // Builds one tuple per row with 1-based argument numbers that continue across rows.
            // For example, two rows give 28 parameters and 28/14 = 2 tuples: i=0 numbers 1 to 14
            // and i=1 numbers 15 to 28, each formatted by FormatArgument.
            for (int i = 0; i < insertCommand.Parameters.Count / 14; i++)
            {
                var placeHolderArgumentsNames = Enumerable.Range(i * 14 + 1, 14).Select(FormatArgument<T>);
                string placeHolder = "(" + string.Join(",", placeHolderArgumentsNames) + ")";
                insertPlaceHolder.Add(placeHolder);
            }

            // Tuples are joined with ", " and the statement is closed with a semicolon.
            query = query + string.Join(", ", insertPlaceHolder) + ";";
            insertCommand.QueryText = query;

            // The traced text holds only placeholders, not the bound values.
            _telemetryClient.TrackTrace($"Updating Metadata: the query '" + insertCommand.QueryText + "' has been built.");

            var success = await _dataAccessor.ExecuteNonQueryAsync(insertCommand);

            // On insert failure the dedup step is skipped.
            if (!success)
            {
                _telemetryClient.TrackTrace($"Metadata update failed.");

                return false;
            }

            // The dedup delete runs only after a successful insert, picking the queue or process
            // template by metadataType.
            QueryCommand dedupCommand = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Delete, GenerateQueryText(metadataType == MetadataType.QueueMetadata
                                    ? _roiInsightsQuery.DedupQueueMetadataSingleDb() : _roiInsightsQuery.DedupProcessMetadataSingleDb()));
            // tenantId is bound twice, so the dedup template takes the tenant in two positional
            // slots.
            dedupCommand.AddParameter(DbType.String, tenantId);
            dedupCommand.AddParameter(DbType.String, tenantId);

            success = await _dataAccessor.ExecuteNonQueryAsync(dedupCommand);


            // A dedup failure is only traced; the inserted rows stay and the method still reports
            // success.
            if (!success)
            {
                _telemetryClient.TrackTrace($"Metadata dedup failed.");
            }
            return true;
        }
        /// <summary>
        /// The template binds tenantId twice. The result rows are mapped to ProcessMetadataEntry
        /// through its lower-case JsonProperty names, so column names must match them.
        /// </summary>
        public async Task<List<ProcessMetadataEntry>> GetProcessMetadataAsync(string accountId, string tenantId)
        {
            _telemetryClient.TrackTrace($"Get ProcessMetadata for tenantkey {tenantId}");

            var query = GenerateQueryText(_roiInsightsQuery.GetProcessMetadataSingleDb());
            QueryCommand command = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, query);

            command.AddParameter(System.Data.DbType.String, tenantId);
            command.AddParameter(System.Data.DbType.String, tenantId);

            var results = await _dataAccessor.ExecuteQueryAsync(command);

            return JsonConvert.DeserializeObject<List<ProcessMetadataEntry>>(results);
        }

        /// <summary>
        /// Same shape as GetProcessMetadataAsync, with the queue template and QueueMetadataEntry
        /// mapping.
        /// </summary>
        public async Task<List<QueueMetadataEntry>> GetQueueMetadataAsync(string accountId, string tenantId)
        {
            _telemetryClient.TrackTrace($"Get QueueMetadata for tenantkey {tenantId}");

            var query = GenerateQueryText(_roiInsightsQuery.GetQueueMetadataSingleDb());
            QueryCommand command = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, query);

            command.AddParameter(System.Data.DbType.String, tenantId);
            command.AddParameter(System.Data.DbType.String, tenantId);

            var results = await _dataAccessor.ExecuteQueryAsync(command);

            return JsonConvert.DeserializeObject<List<QueueMetadataEntry>>(results);
        }

        /// <summary>
        /// Any metadataType other than ProcessMetadata uses the queue count template.
        /// </summary>
        public async Task<bool> IsMetadataSetAsync(string tenantId, MetadataType metadataType)
        {
            string countQuery = metadataType == MetadataType.ProcessMetadata ? _roiInsightsQuery.GetProcessMetadataCountSingleDb() : _roiInsightsQuery.GetQueueMetadataCountSingleDb();
            var query = GenerateQueryText(countQuery);
            QueryCommand command = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, query);

            command.AddParameter(System.Data.DbType.String, tenantId);


            var results = await _dataAccessor.ExecuteQueryAsync(command);
            // Each row must carry a TOTAL_COUNT column; the value is compared as a string.
            var queryResults = JsonConvert.DeserializeObject<List<JObject>>(results).ConvertAll(t => t["TOTAL_COUNT"].ToString());


            // True only for exactly one row whose count is not "0". For example, a count of 5
            // gives true, while 0 or no rows gives false.
            return queryResults.Count == 1 && queryResults[0] != "0";
        }

        /// <summary>
        /// Feeds the name filter in UpdateMetadataAsync, reading from each row the column whose key
        /// GetProcessName returns.
        /// </summary>
        private async Task<List<string>> GetProcessNamesAsync(string tenantId)
        {
            var query = GenerateQueryText(_roiInsightsQuery.GetProcessNameSingleDb());
            QueryCommand command = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, query);

            command.AddParameter(System.Data.DbType.String, tenantId);

            var results = await _dataAccessor.ExecuteQueryAsync(command);

            return JsonConvert.DeserializeObject<List<JObject>>(results).ConvertAll(t => t[_roiInsightsQuery.GetProcessName()].ToString());
        }

        /// <summary>
        /// Same as GetProcessNamesAsync, reading the column keyed by GetQueueName for the queue
        /// filter.
        /// </summary>
        private async Task<List<string>> GetQueueNamesAsync(string tenantId)
        {
            var query = GenerateQueryText(_roiInsightsQuery.GetQueueNameSingleDb());
            QueryCommand command = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, query);

            command.AddParameter(System.Data.DbType.String, tenantId);

            var results = await _dataAccessor.ExecuteQueryAsync(command);

            return JsonConvert.DeserializeObject<List<JObject>>(results).ConvertAll(t => t[_roiInsightsQuery.GetQueueName()].ToString());
        }
        /// <summary>
        /// Filters custom field definitions by tenant and metadata type, bound in that order.
        /// </summary>
        public async Task<List<CustomFieldEntry>> GetCustomFieldsAsync(string tenantId, MetadataType metadataType)
        {
            _telemetryClient.TrackTrace($"Get Custom Fields Data for tenantkey {tenantId} / {metadataType}");

            var query = GenerateQueryText(_roiInsightsQuery.GetCustomFieldsSingleDb());
            QueryCommand command = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, query);

            command.AddParameter(System.Data.DbType.String, tenantId);
            command.AddParameter(System.Data.DbType.String, metadataType);

            var results = await _dataAccessor.ExecuteQueryAsync(command);

            return JsonConvert.DeserializeObject<List<CustomFieldEntry>>(results);
        }

        /// <summary>
        /// Returns the tenant's definitions for every metadata type in one list.
        /// </summary>
        public async Task<List<CustomFieldEntry>> GetAllCustomFieldsAsync(string tenantId)
        {
            _telemetryClient.TrackTrace($"Get Custom Fields Data for tenantkey {tenantId}");

            var query = GenerateQueryText(_roiInsightsQuery.GetAllCustomFieldsSingleDb());
            QueryCommand command = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, query);

            command.AddParameter(System.Data.DbType.String, tenantId);

            var results = await _dataAccessor.ExecuteQueryAsync(command);

            return JsonConvert.DeserializeObject<List<CustomFieldEntry>>(results);
        }

        /// <summary>
        /// Rejects an id outside 1 to 10 by throwing before any database call. Returns the
        /// accessor's result and traces a failure.
        /// </summary>
        public async Task<bool> InsertCustomFieldAsync(string tenantId, MetadataType metadataType, CustomFieldEntry payload)
        {
            _telemetryClient.TrackTrace($"Insert Custom Fields Data for tenantkey {tenantId} / {metadataType}");

            EnsureCustomFieldIdInRange(payload.CustomFieldId);

            var query = GenerateQueryText(_roiInsightsQuery.InsertCustomFieldSingleDb());
            QueryCommand command = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Insert, query);

            // The same five values are added twice in this order, so the insert template must hold
            // ten positional placeholders in that order.
            command.AddParameter(System.Data.DbType.String, tenantId); // TenantId
            command.AddParameter(System.Data.DbType.String, metadataType); // MetadataType
            command.AddParameter(System.Data.DbType.Int32, payload.CustomFieldId); // CustomFieldId
            command.AddParameter(System.Data.DbType.String, payload.CustomFieldName); // CustomFieldName
            command.AddParameter(System.Data.DbType.Boolean, payload.CustomFieldVisibility); // CustomFieldVisibility
            command.AddParameter(System.Data.DbType.String, tenantId); // TenantId
            command.AddParameter(System.Data.DbType.String, metadataType); // MetadataType
            command.AddParameter(System.Data.DbType.String, payload.CustomFieldId); // CustomFieldId
            command.AddParameter(System.Data.DbType.String, payload.CustomFieldName); // CustomFieldName
            command.AddParameter(System.Data.DbType.Boolean, payload.CustomFieldVisibility); // CustomFieldVisibility

            Boolean success = await _dataAccessor.ExecuteNonQueryAsync(command);
            if (success) return true;
            _telemetryClient.TrackTrace($"Metadata update failed.");

            return false;
        }
        /// <summary>
        /// Parameters go in SET-then-key order: name and visibility first, then tenant, type and
        /// id. The accessor's result is returned without a trace.
        /// </summary>
        public async Task<bool> UpdateCustomFieldAsync(string tenantId, MetadataType metadataType, CustomFieldEntry payload)
        {
            _telemetryClient.TrackTrace($"Update Custom Fields Data for tenantkey {tenantId} / {metadataType}");

            EnsureCustomFieldIdInRange(payload.CustomFieldId);
            var query = GenerateQueryText(_roiInsightsQuery.UpdateCustomFieldSingleDb());
            QueryCommand command = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Update, query);

            command.AddParameter(System.Data.DbType.String, payload.CustomFieldName); // CustomFieldName
            command.AddParameter(System.Data.DbType.Boolean, payload.CustomFieldVisibility); // CustomFieldVisibility
            command.AddParameter(System.Data.DbType.String, tenantId); // TenantId
            command.AddParameter(System.Data.DbType.String, metadataType); // MetadataType
            command.AddParameter(System.Data.DbType.Int32, payload.CustomFieldId); // CustomFieldId

            return await _dataAccessor.ExecuteNonQueryAsync(command);
        }

        /// <summary>
        /// The id is range-checked before the delete runs. Rows are matched by tenant, type and id
        /// in that order.
        /// </summary>
        public async Task<bool> DeleteCustomFieldAsync(string tenantId, MetadataType metadataType, int customFieldId)
        {
            _telemetryClient.TrackTrace($"Delete Custom Fields Data for tenantkey {tenantId} / {metadataType}");

            EnsureCustomFieldIdInRange(customFieldId);
            var query = GenerateQueryText(_roiInsightsQuery.DeleteCustomFieldSingleDb());
            QueryCommand command = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Delete, query);

            command.AddParameter(System.Data.DbType.String, tenantId); // TenantId
            command.AddParameter(System.Data.DbType.String, metadataType); // MetadataType
            command.AddParameter(System.Data.DbType.Int32, customFieldId); // CustomFieldId
            return await _dataAccessor.ExecuteNonQueryAsync(command);
        }

        /// <summary>
        /// Fetches the schema on each call and replaces every occurrence of each table placeholder
        /// with schema."table". For example, schema s and table t give s."t". Replace matches plain
        /// substrings, so a new placeholder must not be a prefix of an existing one or it would
        /// clobber that one's text.
        /// </summary>
        private string GenerateQueryText(string queryConstant)
        {
            var schema = _insightsQuery.GetSchema();
            return queryConstant.Replace("@processMetadataTableName", $"{schema}.\"{_roiInsightsQuery.GetProcessMetadata()}\"")
                .Replace("@jobsTableName", $"{schema}.\"{_roiInsightsQuery.GetJobs()}\"")
                .Replace("@hashkeysTableName", $"{schema}.\"{_roiInsightsQuery.GetHashKeys()}\"")
                .Replace("@queueMetadataTableName", $"{schema}.\"{_roiInsightsQuery.GetQueueMetadata()}\"")
                .Replace("@queueItemsTableName", $"{schema}.\"{_roiInsightsQuery.GetQueueItems()}\"")
                .Replace("@customFieldsTableName", $"{schema}.\"{_roiInsightsQuery.GetMetadataCustomFields()}\"");
        }

        /// <summary>
        /// Null returns the default; any other value is range-checked and returned unchanged, so
        /// the result is never null.
        /// </summary>
        private static double ValidateValue(double? value, (double min, double max) range, double defaultValue)
        {
            if (!value.HasValue)
            {
                return defaultValue;
            }
            else
            {
                var db_value = value.Value;
                EnsureValueInRange(db_value, range);
                return db_value;
            }
        }

        /// <summary>
        /// Inclusive on both ends: with the range 0 to 9.99999999999e9, 0 passes, while -0.01
        /// throws with the value in the message.
        /// </summary>
        private static void EnsureValueInRange(double value, (double min, double max) range)
        {
            var (min, max) = range;
            if (min > value || value > max)
            {
                throw new ArgumentOutOfRangeException(nameof(value), $"The argument value {value} is out of range");
            }
        }

        /// <summary>
        /// Allows 1 to 10 inclusive, the same count as the ten FieldNValue properties on the entry
        /// classes.
        /// </summary>
        private static void EnsureCustomFieldIdInRange(int customFieldId)
        {
            if (1 > customFieldId || customFieldId > 10)
            {
                throw new ArgumentOutOfRangeException(nameof(customFieldId), $"The customFieldId {customFieldId} is out of range");
            }
        }

        /// <summary>
        /// Forwards the 1-based number to _insightsQuery, so the placeholder text follows whatever
        /// form it defines.
        /// </summary>
        private string FormatArgument<T>(int number)
        {
            return _insightsQuery.FormatArgument(number);
        }
    }
}
