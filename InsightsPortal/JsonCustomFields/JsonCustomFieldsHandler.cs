using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System;
using Microsoft.ApplicationInsights.DataContracts;

namespace InsightsPortal.JsonCustomFields
{
    /// <summary>
    /// This class represents the JSON custom fields handler.
    /// </summary>
    public class JsonCustomFieldsHandler: IJsonCustomFieldsHandler
    {
        /// <summary>
        /// Object types already confirmed initialized by this handler instance, so the database
        /// check runs at most once per type while the instance lives.
        /// </summary>
        private readonly HashSet<JsonObjectType> _initializedSet = new HashSet<JsonObjectType>();
        private readonly IJsonCustomFieldsDB _jsonCustomFieldsDB;
        private readonly ILookerAttributesHandler _lookerAttributesHandler;
        private readonly Common.Telemetry.IInsightsTelemetryClient _telemetryClient;
        private readonly HashSet<string> WellKnownRobotLogFields
            = new HashSet<string>() { 
                "fileName", 
                "fingerprint", 
                "jobId", 
                "level", 
                "logType", 
                "machineId", 
                "machineName", 
                "message", 
                "organizationUnitId", 
                "processName", 
                "processVersion", 
                "robotName", 
                "timeStamp",
                "totalExecutionTime", 
                "totalExecutionTimeInSeconds", 
                "windowsIdentity",
                "transactionId",
                "queueName",
                "transactionID",
                "transactionState",
                "transactionStatus",
                "transactionExecutionTime",
                "processingExceptionType",
                "processingExceptionReason",
                "queueItemReviewStatus",
                "queueItemPriority",
                "initiatedBy"
            };

        public JsonCustomFieldsHandler(IJsonCustomFieldsDB jsonCustomFieldsDB, ILookerAttributesHandler lookerAttributesHandler, Common.Telemetry.IInsightsTelemetryClient telemetryClient)
        {
            _jsonCustomFieldsDB = jsonCustomFieldsDB;
            _lookerAttributesHandler = lookerAttributesHandler;
            _telemetryClient = telemetryClient;
        }

        public async Task Initialize(JsonObjectType objectType)
        {
            if (!_initializedSet.Contains(objectType))
            {
                bool initialized = await _jsonCustomFieldsDB.IsInitialized(objectType);
                if (!initialized)
                {
                    _telemetryClient.TrackTrace("JSON Custom Fields: Initializing looker metadata for " + objectType.ToString("G"), SeverityLevel.Information);
                    SortedDictionary<string, UserAttributeSet> userAttributeSets = await _lookerAttributesHandler.GetJsonAttributesIds(objectType);
                    await _jsonCustomFieldsDB.InitializeMetadata(userAttributeSets.Values.ToList());
                }
                // Added only after initialization completes. If metadata setup throws, the type
                // stays out of the set and the next call tries again.
                _initializedSet.Add(objectType);
            }
        }

        public async Task<List<JsonCustomField>> GetCustomFields(string tenantKey, JsonObjectType objectType)
        {
            // Initialization is done only once per object type
            await Initialize(JsonObjectType.ROBOTLOG);
            await Initialize(JsonObjectType.QUEUE);

            // allFields contains all available process and queue data fields for a tenant,
            // configuredFields are the ones that user has ever interacted with.
            // getting all available fields from AI DB is less efficient,but also allows us to delete
            // stale fields from configured fields later.
            var combinedFields = await GetAllAndConfiguredFields(tenantKey, objectType);
            List<JsonCustomField> allFields = combinedFields.Item1;
            // Only enabled configured records overlay the available fields. Disabled records are
            // free slots and must not change what is shown.
            List<JsonCustomField> configuredFields = combinedFields.Item2.Where(f => f.Enabled).ToList();
            return ApplyFieldChanges(allFields, configuredFields);
        }

        private async Task<Tuple<List<JsonCustomField>, List<JsonCustomField>>> GetAllAndConfiguredFields(string tenantKey, JsonObjectType objectType)
        {
            var allFieldsTask = _jsonCustomFieldsDB.GetAllFieldsFromDB(tenantKey, objectType);
            var configuredFieldsTask = _jsonCustomFieldsDB.GetConfiguredFields(tenantKey, objectType);
            await Task.WhenAll(allFieldsTask, configuredFieldsTask);

            List<JsonCustomField> allFields = await allFieldsTask;
            // remove some default robot log fields
            // we don't remove for queue fields, since they are specific to a tenant and their fields are of a fixed nature - QUEUEJSON or ANALYTICSJSON
            if (objectType.Equals(JsonObjectType.ROBOTLOG))
            {
                // The set uses the default case-sensitive comparer, which is why both
                // "transactionId" and "transactionID" are listed.
                allFields = allFields.Where(f => !WellKnownRobotLogFields.Contains(f.FieldName)).ToList();
            }
            // Fields whose object or field name contains a single or double quote are dropped
            // here, so they are neither listed nor accepted by UpdateCustomFields.
            allFields = allFields.Where(f => !f.ObjectName.Contains("\"") && !f.ObjectName.Contains("'")
                         && !f.FieldName.Contains("\"") && !f.FieldName.Contains("'")).ToList();

            List<JsonCustomField> configuredFields = await configuredFieldsTask;
            return new Tuple<List<JsonCustomField>, List<JsonCustomField>>(allFields, configuredFields);
        }

        public async Task UpdateCustomFields(string tenantKey, List<JsonCustomField> changedFields, JsonObjectType objectType)
        {
            var combinedFields = await GetAllAndConfiguredFields(tenantKey, objectType);
            List<JsonCustomField> allFields = combinedFields.Item1;
            List<JsonCustomField> configuredFields = combinedFields.Item2;

            // Change input fields by intersecting them with all fields in tenant, since we don't know state of input fields
            // In case that input configured field is deleted from tenant, remove it from input set.
            // Because of that we won't need to check if field exists later in this function
            changedFields = IntersectFields(allFields, changedFields);

            Dictionary<string, JsonCustomField> configuredFieldsDict = ToDictionary(configuredFields);
            // Keyed by database record id because a record disabled in step 1 can be picked again
            // as a slot in step 2. Both steps change the same object, so when TryAdd skips the
            // second insert, the record's final state is still saved.
            Dictionary<long, JsonCustomField> fieldsToUpdate = new Dictionary<long, JsonCustomField>();

            // 1. Iterate over input fields and disable all that are being disabled or  whose type has been removed
            // If fields arent in this change set, they will be preserved as is
            foreach (var changedField in changedFields)
            {
                if (configuredFieldsDict.ContainsKey(changedField.Key)) // field is already configured
                {
                    // in case of the type change, disable field as well
                    if (((!changedField.Enabled && configuredFieldsDict[changedField.Key].Enabled)
                        || !JsonCustomField.IsSameType(configuredFieldsDict[changedField.Key].FieldType, changedField.FieldType)))
                    {
                        JsonCustomField field = configuredFieldsDict[changedField.Key];
                        // Removing the key makes step 2 treat a retyped field as new, so it gets a
                        // free slot of the new type.
                        configuredFieldsDict.Remove(changedField.Key);
                        field.DisableField();
                        fieldsToUpdate.TryAdd(field.DatabaseRecordId, field);
                    }
                }
            }

            // 2. Iterate over input fields again and for all that are being enabled, find new fields to enable
            foreach (var changedField in changedFields.Where(f => f.Enabled))
            {
                JsonCustomField replacementField = null;
                // A key that is configured but already disabled also goes through the slot search
                // below rather than reusing its record directly.
                if (!configuredFieldsDict.ContainsKey(changedField.Key) || !configuredFieldsDict[changedField.Key].Enabled) // Enable new field
                {
                    // find the first available, unconfigured field of the type $FieldType
                    replacementField = configuredFields.Find(f => !f.Enabled && JsonCustomField.IsSameType(changedField.FieldType, f.FieldType));
                    // if field is not found, this means that there are more fields configured, than we can support
                    if (replacementField == null)
                    {
                        // Thrown before anything is written, so nothing from this call is saved.
                        throw new JsonCustomFieldsException($"Cannot enable custom field '{changedField.Label}'. " +
                            $"Number of configured custom fields of type '{changedField.FieldType}' exceeds the limit ({configuredFields.Count})");
                    }
                }
                else // field is enabled and configured already, no need to look for another one - we are only updating 'common', and/or 'FriendlyName'.
                {
                    replacementField = configuredFieldsDict[changedField.Key];
                }

                // FieldType is not copied: the slot keeps its own type, which IsSameType has
                // already matched.
                replacementField.Common = changedField.Common;
                // always need to enable the field as we do nothing to it in code above
                replacementField.Enabled = changedField.Enabled; // always enable
                replacementField.FieldName = changedField.FieldName;
                replacementField.ObjectName = changedField.ObjectName;
                replacementField.QueueJsonType = changedField.QueueJsonType;
                fieldsToUpdate.TryAdd(replacementField.DatabaseRecordId, replacementField);
            }

            // The database is written before the Looker attributes. If the Looker update throws,
            // the database changes stay.
            await _jsonCustomFieldsDB.UpdateFields(tenantKey, fieldsToUpdate.Values.ToList());
            await _lookerAttributesHandler.UpdateLookerAttributes(fieldsToUpdate.Values.ToList(), tenantKey);
        }

        /// <summary>
        /// Returns the input fields that are also present among all available fields
        /// </summary>
        private List<JsonCustomField> IntersectFields(List<JsonCustomField> allFields, List<JsonCustomField> inputFields)
        {
            // The result follows allFields order. Inputs missing from allFields are dropped, and
            // duplicate keys keep the first input.
            List<JsonCustomField> intersectedFields = new List<JsonCustomField>();
            Dictionary<string, JsonCustomField> inputFieldsDict = ToDictionary(inputFields);
            foreach (var availableField in allFields)
            {
                if (inputFieldsDict.ContainsKey(availableField.Key))
                {
                    intersectedFields.Add(inputFieldsDict[availableField.Key]);
                }
            }
            return intersectedFields;
        }

        private List<JsonCustomField> ApplyFieldChanges(List<JsonCustomField> allFields, List<JsonCustomField> changedFields)
        {
            // Changes the objects from allFields in place and returns them in the same order.
            // FieldName and ObjectName are left as found.
            List<JsonCustomField> updatedFields = new List<JsonCustomField>();
            Dictionary<string, JsonCustomField> changedFieldsDict = ToDictionary(changedFields);
            foreach (var availableField in allFields)
            {
                if (changedFieldsDict.ContainsKey(availableField.Key))
                {
                    availableField.Enabled = changedFieldsDict[availableField.Key].Enabled;
                    availableField.Common = changedFieldsDict[availableField.Key].Common;
                    availableField.FieldType = changedFieldsDict[availableField.Key].FieldType;
                    availableField.QueueJsonType = changedFieldsDict[availableField.Key].QueueJsonType;
                    availableField.State = changedFieldsDict[availableField.Key].State;
                }
                updatedFields.Add(availableField);
            }
            return updatedFields;
        }

        private Dictionary<string, JsonCustomField> ToDictionary(List<JsonCustomField> entries)
        {
            Dictionary<string, JsonCustomField> dictionary = new Dictionary<string, JsonCustomField>();
            foreach (var entry in entries)
            {
                // On duplicate keys the first entry wins and later ones are ignored.
                dictionary.TryAdd(entry.Key, entry);
            }
            return dictionary;
        }
    }
}
