/*
 * Reads and writes the JSON custom-field tables for one tenant. It lists the JSON keys discovered
 * for processes or queues, and the metadata slots joined with the tenant's settings. It upserts
 * settings in one batch and seeds metadata in another. Every statement is built from
 * _insightsQuery's dialect pieces, run through _dataAccessor, and its JSON result is deserialized
 * into plain objects. Field discovery writes its SQL per database type, SQL Server or Snowflake,
 * and throws on any other. The settings and metadata statements are written once for all types.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System;
using System.Data;
using InsightsPortal.DataAccess;
using SchemaType = InsightsPortal.DataAccess.SchemaType;

namespace InsightsPortal.JsonCustomFields
{
    public class JsonCustomFieldsDB : IJsonCustomFieldsDB
    {
        public const string StateReady = "Ready";

        private readonly IDataAccessor _dataAccessor;
        private readonly IQueryCommandFactory _queryCommandFactory;
        /// <summary>
        /// Supplies the schema name, the database type, the UTC date function and the placeholder
        /// text for each parameter position; all SQL here is assembled from it.
        /// </summary>
        private readonly IInsightsQuery _insightsQuery;

        public JsonCustomFieldsDB(IDataAccessor dataAccessor, IQueryCommandFactory queryCommandFactory, IInsightsQuery insightsQuery)
        {
            _dataAccessor = dataAccessor;
            _queryCommandFactory = queryCommandFactory;
            _insightsQuery = insightsQuery;
        }

        /// <summary>
        /// Any object type other than ROBOTLOG takes the queue path.
        /// </summary>
        public async Task<List<JsonCustomField>> GetAllFieldsFromDB(string tenantId, JsonObjectType objectType)
        {
            if (objectType.Equals(JsonObjectType.ROBOTLOG))
            {
                return await GetAllProcessFieldsFromDB(tenantId);
            }
            else
            {
                return await GetAllQueueFieldsFromDB(tenantId);
            }
        }

        /// <summary>
        /// Returns one entry per process and JSON key, ordered by process and then key.
        /// </summary>
        private async Task<List<JsonCustomField>> GetAllProcessFieldsFromDB(string tenantId)
        {
            string sqlCommand;

            if (_insightsQuery.GetDatabaseType() == SchemaType.SqlServer)
            {
                // On SQL Server each discovered key is its own row in JsonKey.
                sqlCommand = $@"
SELECT t1.ProcessName as ObjectName, t1.JsonKey as FieldName
FROM {_insightsQuery.GetSchema()}.RobotDynamicJsonMetadata t1
WHERE TenantKey = {_insightsQuery.FormatArgument(1)}
ORDER BY ProcessName, FieldName";
            }
            else if (_insightsQuery.GetDatabaseType() == SchemaType.Snowflake)
            {
                // On Snowflake each row holds an array column, Fields, that FLATTEN expands into
                // one row per element, giving the same ObjectName/FieldName shape as the SQL
                // Server query.
                sqlCommand = $@"
SELECT t1.ProcessName as ObjectName, t2.VALUE::STRING AS FieldName
FROM {_insightsQuery.GetSchema()}.RobotDynamicJsonMetadata t1, TABLE(FLATTEN(t1.Fields)) t2
WHERE TenantKey = {_insightsQuery.FormatArgument(1)}
ORDER BY ProcessName, FieldName";
            }
            else
            {
                throw new System.Exception($"Unsupported schema type '{_insightsQuery.GetDatabaseType()}'");
            }

            QueryCommand queryCommand = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, sqlCommand);
            // Placeholder 1 in the WHERE clause binds to this, the only parameter added.
            queryCommand.AddParameter(DbType.String, tenantId);
            string results = await _dataAccessor.ExecuteQueryAsync(queryCommand);

            // The column aliases ObjectName and FieldName are what let the JSON rows map onto
            // JsonCustomField properties.
            return JsonConvert.DeserializeObject<List<JsonCustomField>>(results);
        }

        /// <summary>
        /// Runs one query per QueueJsonType value, one after another, and appends the results in
        /// enum order, so each queue type's fields stay grouped.
        /// </summary>
        private async Task<List<JsonCustomField>> GetAllQueueFieldsFromDB(string tenantId)
        {
            List<JsonCustomField> allFields = new List<JsonCustomField>();
            foreach (QueueJsonType queueType in System.Enum.GetValues(typeof(QueueJsonType)))
            {
                List<JsonCustomField> fieldsPerType = await GetPerJsonTypeFieldsFromDB(tenantId, queueType);
                foreach (JsonCustomField field in fieldsPerType)
                {
                    allFields.Add(field);
                }
            }
            return allFields;
        }

        private async Task<List<JsonCustomField>> GetPerJsonTypeFieldsFromDB(string tenantId, QueueJsonType queueJsonType)
        {
            // Any enum value other than ANALYTICSDATA or OUTPUT keeps these SPECIFIC names.
            string queueJsonDataFieldName = "SPECIFICDATA";
            string queueJsonFieldName = "SPECIFICFIELDS";
            if (queueJsonType == QueueJsonType.ANALYTICSDATA)
            {
                queueJsonDataFieldName = "ANALYTICSDATA";
                queueJsonFieldName = "ANALYTICSFIELDS";
            }
            else if (queueJsonType == QueueJsonType.OUTPUT)
            {
                queueJsonDataFieldName = "OUTPUT";
                queueJsonFieldName = "OUTPUTFIELDS";
            }

            string sqlCommand;
            if (_insightsQuery.GetDatabaseType() == SchemaType.SqlServer)
            {
                // On SQL Server the stored type label for specific data is SPECIFICSDATA, so only
                // the filter value is remapped, for example SPECIFICDATA becomes SPECIFICSDATA.
                string queueJSONTypeString = queueJsonDataFieldName;
                if (queueJsonDataFieldName.Equals(QueueJsonType.SPECIFICDATA.ToString("G")))
                {
                    queueJSONTypeString = "SPECIFICSDATA";
                }
                // The QueueJsonType column echoes queueJsonDataFieldName, not the remapped filter
                // value, so callers see SPECIFICDATA on both database types.
                sqlCommand = $@"
SELECT t1.QueueName AS ObjectName, t1.JsonKey AS FieldName, '{queueJsonDataFieldName}' AS QueueJsonType
FROM {_insightsQuery.GetSchema()}.QueueDynamicJsonMetadata t1
WHERE TenantKey = {_insightsQuery.FormatArgument(1)} AND QueueJsonType = '{queueJSONTypeString}'
ORDER BY ObjectName, FieldName";
            }
            else if (_insightsQuery.GetDatabaseType() == SchemaType.Snowflake)
            {
                // Snowflake keeps each queue type's keys in its own array column, chosen by
                // queueJsonFieldName, for example ANALYTICSFIELDS, and needs no type filter.
                sqlCommand = $@"
SELECT t1.QueueName AS ObjectName, t2.Value::string as FieldName, '{queueJsonDataFieldName}' AS QueueJsonType
FROM {_insightsQuery.GetSchema()}.QueueDynamicJsonMetadata t1, TABLE(FLATTEN(t1.{queueJsonFieldName})) t2
WHERE TenantKey = {_insightsQuery.FormatArgument(1)}
ORDER BY ObjectName, FieldName";
            }
            else
            {
                throw new System.Exception($"Unsupported schema type '{_insightsQuery.GetDatabaseType()}'");
            }


            QueryCommand queryCommand = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, sqlCommand);
            queryCommand.AddParameter(DbType.String, tenantId);
            string results = await _dataAccessor.ExecuteQueryAsync(queryCommand);

            return JsonConvert.DeserializeObject<List<JsonCustomField>>(results);
        }

        /// <summary>
        /// Returns every metadata slot of the object type, with the tenant's settings if present.
        /// Slots the tenant never configured come back with null setting columns.
        /// </summary>
        public async Task<List<JsonCustomField>> GetConfiguredFields(string tenantId, JsonObjectType objectType)
        {
            // The tenant filter sits in the join condition rather than WHERE, so unmatched
            // metadata rows survive the LEFT JOIN instead of being dropped.
            string sqlCommand = $@" 
SELECT 
    m.Id AS DatabaseRecordId, v.Enabled, v.ObjectName, v.FieldName, v.Common, v.QueueJsonType, m.FieldType, m.FieldNumber,
    m.LookerLabelAttributeId, m.LookerSqlAttributeId, m.LookerVisibilityAttributeId, m.ObjectType, v.State
FROM {_insightsQuery.GetSchema()}.JsonLookerMetadata m LEFT JOIN {_insightsQuery.GetSchema()}.JsonSettings v ON m.Id = v.metadataid AND v.tenantkey = {_insightsQuery.FormatArgument(1)}
WHERE m.ObjectType = '{objectType.ToString("G")}'";

            QueryCommand queryCommand = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, sqlCommand);
            queryCommand.AddParameter(DbType.String, tenantId);
            string results = await _dataAccessor.ExecuteQueryAsync(queryCommand);

            return JsonConvert.DeserializeObject<List<JsonCustomField>>(results);
        }

        /// <summary>
        /// Upserts all given settings in a single MERGE. Null or empty input returns without
        /// touching the database.
        /// </summary>
        public async Task UpdateFields(string tenantKey, List<JsonCustomField> updatedFields)
        {
            if (updatedFields == null || updatedFields.Count() == 0)
            {
                return;
            }

            // Parameters are added in strict order, so each placeholder's position must match the
            // call order of AddParameter.
            QueryCommand queryCommand = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Insert);
            int paramIndex = 1;
            List<string> tuples = new List<string>();
            // Each field adds seven parameters. With two fields, the first tuple uses positions
            // 1–7 and the second 8–14, giving "(p1,…,p7),(p8,…,p14)" in the VALUES list.
            foreach (JsonCustomField field in updatedFields)
            {
                List<string> tuple = new List<string>();
                queryCommand.AddParameter(DbType.Int64, field.DatabaseRecordId);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));
                queryCommand.AddParameter(DbType.Boolean, field.Enabled);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));
                queryCommand.AddParameter(DbType.String, field.ObjectName);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));
                queryCommand.AddParameter(DbType.String, field.FieldName);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));
                queryCommand.AddParameter(DbType.Boolean, field.Common);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));
                // A missing queue type is stored as a database NULL rather than passed as a .NET
                // null.
                queryCommand.AddParameter(DbType.String, field.QueueJsonType == null ? DBNull.Value : field.QueueJsonType);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));
                queryCommand.AddParameter(DbType.String, tenantKey);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));
                tuples.Add("(" + String.Join(",", tuple) + ")");
            }

            // On a match, all attributes are updated and the state is reset
            // On a mismatch, a new record is inserted
            queryCommand.QueryText = $@"
MERGE INTO {_insightsQuery.GetSchema()}.JsonSettings USING (  
    SELECT * FROM (VALUES {String.Join(",", tuples)}) AS t(MetadataId, Enabled, ObjectName, FieldName, Common, QueueJsonType, TenantKey)
) AS updatedRecords (MetadataId, Enabled, ObjectName, FieldName, Common, QueueJsonType, TenantKey)
ON JsonSettings.MetadataId = updatedRecords.MetadataId AND JsonSettings.TenantKey = updatedRecords.TenantKey
WHEN MATCHED THEN UPDATE 
    SET Enabled = updatedRecords.Enabled, ObjectName = updatedRecords.ObjectName, FieldName = updatedRecords.FieldName, Common = updatedRecords.Common, QueueJsonType = updatedRecords.QueueJsonType, LastUpdatedTime = {_insightsQuery.GetUtcDateFunction()}, State = NULL
WHEN NOT MATCHED THEN 
    INSERT (TenantKey, MetadataId, Enabled, ObjectName, FieldName, Common, QueueJsonType, LastUpdatedTime) 
    VALUES (TenantKey, updatedRecords.MetadataId, updatedRecords.Enabled, updatedRecords.ObjectName, updatedRecords.FieldName, updatedRecords.Common, updatedRecords.QueueJsonType, {_insightsQuery.GetUtcDateFunction()});";

            // A false result is turned into an exception so callers never continue after a failed
            // write.
            bool result = await _dataAccessor.ExecuteNonQueryAsync(queryCommand);
            if (!result)
            {
                throw new JsonCustomFieldsException("Failed to update fields");
            }
        }

        /// <summary>
        /// Inserts one JsonLookerMetadata row per attribute set in a single statement, with six
        /// parameters per row in the same order as the column list.
        /// </summary>
        public async Task InitializeMetadata(List<UserAttributeSet> userAttributeSets)
        {
            QueryCommand queryCommand = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Insert);
            int paramIndex = 1;
            List<string> tuples = new List<string>();
            foreach (UserAttributeSet attributeSet in userAttributeSets)
            {
                List<string> tuple = new List<string>();
                queryCommand.AddParameter(DbType.Int64, attributeSet.LabelAttributeId);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));
                queryCommand.AddParameter(DbType.Int64, attributeSet.SqlAttributeId);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));
                queryCommand.AddParameter(DbType.Int64, attributeSet.VisibilityAttributeId);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));
                queryCommand.AddParameter(DbType.String, attributeSet.Type);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));
                // Index is stored as FieldNumber.
                queryCommand.AddParameter(DbType.Int32, attributeSet.Index);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));
                queryCommand.AddParameter(DbType.String, attributeSet.ObjectType);
                tuple.Add(_insightsQuery.FormatArgument(paramIndex++));

                tuples.Add("(" + String.Join(",", tuple) + ")");
            }

            queryCommand.QueryText = $@"
INSERT INTO {_insightsQuery.GetSchema()}.JsonLookerMetadata (LookerLabelAttributeId, LookerSqlAttributeId, LookerVisibilityAttributeId, FieldType, FieldNumber, ObjectType)
SELECT * FROM (VALUES {String.Join(",", tuples)}) AS t(LookerLabelAttributeId, LookerSqlAttributeId, LookerVisibilityAttributeId, FieldType, FieldNumber, ObjectType);";

            bool result = await _dataAccessor.ExecuteNonQueryAsync(queryCommand);
            if (!result)
            {
                throw new JsonCustomFieldsException("Failed to initialize looker metadata");
            }
        }

        /// <summary>
        /// COUNT(*) always yields exactly one row, mapped to 1 or 0, so reading element 0 is valid
        /// even when no metadata exists.
        /// </summary>
        public async Task<bool> IsInitialized(JsonObjectType objectType)
        {
            string sqlCommand = $@"
SELECT
    CASE
        WHEN COUNT(*) > 0 THEN 1
        ELSE 0
    END AS INITIALIZED
FROM {_insightsQuery.GetSchema()}.JsonLookerMetadata
WHERE ObjectType = '{objectType.ToString("G")}'";

            QueryCommand queryCommand = _queryCommandFactory.CreateQueryCommand(QueryCommandType.Select, sqlCommand);
            string results = await _dataAccessor.ExecuteQueryAsync(queryCommand);

            // The INITIALIZED value of 1 or 0 is read into the bool property through its
            // case-insensitive name match.
            return JsonConvert.DeserializeObject<List<DBInitializationStatus>>(results)[0].Initialized;
        }
    }

    /// <summary>
    /// Holds the single row returned by IsInitialized.
    /// </summary>
    public class DBInitializationStatus
    {
        public bool Initialized { get; set; }
    }
}
