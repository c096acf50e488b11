using Common;
using Common.Telemetry;
using LookerCommon;
using Looker.SDK.API40;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace InsightsPortal.JsonCustomFields
{
    /// <summary>
    /// This maps JSON custom fields onto Looker user attributes named prefix, kind and index. For
    /// example, json_n_label_3, json_n_visibility_3 and json_n_sql_3 form one set. Values are set
    /// on the tenant's embed group.
    /// </summary>
    public class LookerAttributesHandler : ILookerAttributesHandler
    {
        const string ATTRIBUTE_PREFIX_NUMERIC = "json_n_";
        const string ATTRIBUTE_PREFIX_STRING = "json_s_";
        const string ATTRIBUTE_PREFIX_NUMERIC_LABEL_NAME = "json_n_label_";
        const string ATTRIBUTE_PREFIX_STRING_LABEL_NAME = "json_s_label_";
        const string ATTRIBUTE_PREFIX_NUMERIC_VISIBILITY_NAME = "json_n_visibility_";
        const string ATTRIBUTE_PREFIX_STRING_VISIBILITY_NAME = "json_s_visibility_";
        const string ATTRIBUTE_PREFIX_NUMERIC_SQL_NAME = "json_n_sql_";
        const string ATTRIBUTE_PREFIX_STRING_SQL_NAME = "json_s_sql_";

        // Queue fields use the same naming strategy but prefixed with jsonq_ to avoid conflicts
        const string ATTRIBUTE_PREFIX_NUMERIC_QUEUE = "jsonq_n_";
        const string ATTRIBUTE_PREFIX_STRING_QUEUE = "jsonq_s_";
        const string ATTRIBUTE_PREFIX_NUMERIC_LABEL_NAME_QUEUE = "jsonq_n_label_";
        const string ATTRIBUTE_PREFIX_STRING_LABEL_NAME_QUEUE = "jsonq_s_label_";
        const string ATTRIBUTE_PREFIX_NUMERIC_VISIBILITY_NAME_QUEUE = "jsonq_n_visibility_";
        const string ATTRIBUTE_PREFIX_STRING_VISIBILITY_NAME_QUEUE = "jsonq_s_visibility_";
        const string ATTRIBUTE_PREFIX_NUMERIC_SQL_NAME_QUEUE = "jsonq_n_sql_";
        const string ATTRIBUTE_PREFIX_STRING_SQL_NAME_QUEUE = "jsonq_s_sql_";

        /// <summary>
        /// A visibility attribute of "1" shows the field; an empty string hides it.
        /// </summary>
        const string VISIBILITY_SET_VALUE = "1";
        const string VISIBILITY_UNSET_VALUE = "";

        private readonly IPortalLookerClient _portalClient;
        private readonly IInsightsTelemetryClient _telemetryClient;

        /// <summary>
        /// When true, UpdateLookerAttributes always writes an empty visibility value. The
        /// visibility job later sets it to "1" once the data is processed.
        /// </summary>
        private readonly bool _enableFieldsInBackground;

        public LookerAttributesHandler(IPortalLookerClient portalClient, IInsightsTelemetryClient telemetryClient, bool enableFieldsInBackground = false)
        {
            _portalClient = portalClient;
            _telemetryClient = telemetryClient;
            _enableFieldsInBackground = enableFieldsInBackground;
        }

        public async Task<SortedDictionary<string, UserAttributeSet>> GetJsonAttributesIds(JsonObjectType objectType)
        {
            var userAttributes = await GetAllLookerUserAttributes();
            return FilterJsonUserAttributes(userAttributes, objectType);
        }

        /// <summary>
        /// The group lookup throws before any update if the tenant has no Looker group. Label, SQL
        /// and visibility for every field are patched concurrently. Disabled fields get an empty
        /// label and SQL. One failed patch fails the call, but patches that already succeeded stay
        /// applied.
        /// </summary>
        public async Task UpdateLookerAttributes(List<JsonCustomField> customFields, string tenantId)
        {
            var embedGroupId = await GetEmbedGroupId(tenantId);

            var setUserAttributeUpdateTasks = new List<Task>();
            foreach (var c in customFields)
            {
                setUserAttributeUpdateTasks.Add(SetLookerAttribute(embedGroupId, c.LookerLabelAttributeId, c.Enabled ? c.Label : string.Empty, tenantId));
                setUserAttributeUpdateTasks.Add(SetLookerAttribute(embedGroupId, c.LookerSqlAttributeId, c.Enabled ? c.SqlPath : string.Empty, tenantId));

                var visibilityValue = VISIBILITY_UNSET_VALUE;
                if (!_enableFieldsInBackground)
                {
                    visibilityValue = c.Enabled ? VISIBILITY_SET_VALUE : VISIBILITY_UNSET_VALUE;
                }

                setUserAttributeUpdateTasks.Add(SetLookerAttribute(embedGroupId, c.LookerVisibilityAttributeId, visibilityValue, tenantId));
            }
            await Task.WhenAll(setUserAttributeUpdateTasks);
        }

        /// <summary>
        /// With no ids, only the group lookup happens.
        /// </summary>
        public async Task SetVisibilityInBulk(string tenantKey, IEnumerable<long> visibilityLookerAttributeIds)
        {
            var groupId = await GetEmbedGroupId(tenantKey);
            await Task.WhenAll(visibilityLookerAttributeIds.Select(id => SetLookerAttribute(groupId, id, VISIBILITY_SET_VALUE, tenantKey)));
        }

        /// <summary>
        /// A non-success or null result becomes a LookerRequestException and is rethrown, so any
        /// WhenAll over these tasks fails.
        /// </summary>
        private async Task SetLookerAttribute(long groupId, long attributeId, string value, string tenantId)
        {
            try
            {
                _telemetryClient.TrackTrace($"JSON: Setting user attribute {attributeId} for group {groupId} and tenant {tenantId} with value {value}", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);

                var response = await _portalClient.PatchAsync<UserAttributeGroupValue>(ApiEndpoints.GroupUserAttributes(groupId.ToString(), attributeId.ToString()), new UserAttributeGroupValue()
                {
                    group_id = groupId,
                    user_attribute_id = attributeId,
                    value = value
                });

                if (!response.IsSuccess || response.Result == null)
                {
                    var errorMessage = $"JSON: API call failed to set user attribute {attributeId} for group {groupId} and tenant {tenantId} with value {value}: {response.Error}";
                    _telemetryClient.TrackTrace(errorMessage, Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Error);
                    throw new LookerRequestException(errorMessage);
                }

                _telemetryClient.TrackTrace($"JSON: Successfully set user attribute {attributeId} for group {groupId} and tenant {tenantId} with value {value}", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information);
            }
            catch (Exception ex)
            {
                _telemetryClient.TrackTrace($"JSON: Failed seting user attribute {attributeId} for group {groupId} and tenant {tenantId} with value {value}: {ex}", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Error);
                throw;
            }
        }

        /// <summary>
        /// Gets all user attributes defined for Looker instance, by calling the APIs. The number of user attributes needs to match 
        /// the number of custom fields imported via JSON if we're to be able to sync them with user attribute IDs in Looker.
        /// </summary>
        /// <returns>
        /// User attributes
        /// </returns>
        private async Task<UserAttribute[]> GetAllLookerUserAttributes()
        {
            var response = await _portalClient.GetAsync<UserAttribute[]>(ApiEndpoints.UserAttributes);

            if (!response.IsSuccess || response.Result == null)
            {
                var errorMessage = $"Error getting user attributes: {response.Error}";
                _telemetryClient.TrackTrace(errorMessage, Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Error);

                throw new JsonCustomFieldsException(errorMessage);
            }

            return response.Result;
        }

        /// <summary>
        /// Filters user attributes defined for Looker instance to get user attributes that were defined for the purpose
        /// of attaching JSON custom fields to user attributes in Looker.
        /// </summary>
        /// <param name="userAttributes">
        /// All of the user attributes that were defined for Looker instance.
        /// </param>
        /// <returns>Filtered user attributes defined for the purpose of attaching JSON custom fields to user attributes in Looker.</returns>
        private SortedDictionary<string, UserAttributeSet> FilterJsonUserAttributes(UserAttribute[] userAttributes, JsonObjectType objectType)
        {
            var jsonAttributes = new SortedDictionary<string, UserAttributeSet>();
            foreach (var userAttribute in userAttributes)
            {
                // This relies on && binding tighter than ||. The attribute is skipped when the
                // type is ROBOTLOG and the name lacks json_n_ or json_s_, or when the type is
                // QUEUE and it lacks jsonq_n_ or jsonq_s_. "json_" prefixes never match "jsonq_"
                // names, because the fifth character differs.
                if (objectType == JsonObjectType.ROBOTLOG &&
                    (!userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_NUMERIC) && !userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_STRING)) ||
                    objectType == JsonObjectType.QUEUE &&
                    (!userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_NUMERIC_QUEUE) && !userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_STRING_QUEUE)))
                {
                    continue; // Not one of JSON custom fields user attributes - skip it
                }

                // The index is the text after the last underscore. For example, json_s_sql_12
                // gives "12" and the key "json_s_12". A non-numeric suffix makes long.Parse throw
                // and aborts the whole lookup.
                var currentIndex = userAttribute.name.Substring(userAttribute.name.LastIndexOf("_") + 1);
                var userAttributePrefix = GetAttributePrefix(userAttribute.name);
                var currentKey = userAttributePrefix + currentIndex;

                // The first attribute seen for an index creates the set, and later ones fill in
                // the other ids. Keys sort as strings, so json_n_10 comes before json_n_2.
                if (!jsonAttributes.ContainsKey(currentKey))
                {
                    var attributeSet = new UserAttributeSet(long.Parse(currentIndex));
                    attributeSet.Type = GetAttributeType(userAttribute.name);
                    attributeSet.ObjectType = GetAttributeObjectType(userAttribute.name);

                    jsonAttributes.Add(currentKey, attributeSet);
                }

                // A prefixed name that is not a label, visibility or sql name still creates a set,
                // but leaves all its ids unset.
                if (userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_NUMERIC_LABEL_NAME) || userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_STRING_LABEL_NAME) ||
                    userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_NUMERIC_LABEL_NAME_QUEUE) || userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_STRING_LABEL_NAME_QUEUE))
                {
                    jsonAttributes[currentKey].LabelAttributeId = userAttribute.id;
                }
                else if (userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_NUMERIC_VISIBILITY_NAME) || userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_STRING_VISIBILITY_NAME) ||
                    userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_NUMERIC_VISIBILITY_NAME_QUEUE) || userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_STRING_VISIBILITY_NAME_QUEUE))
                {
                    jsonAttributes[currentKey].VisibilityAttributeId = userAttribute.id;
                }
                else if (userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_NUMERIC_SQL_NAME) || userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_STRING_SQL_NAME) ||
                    userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_NUMERIC_SQL_NAME_QUEUE) || userAttribute.name.StartsWith(ATTRIBUTE_PREFIX_STRING_SQL_NAME_QUEUE))
                {
                    jsonAttributes[currentKey].SqlAttributeId = userAttribute.id;
                }
            }

            return jsonAttributes;
        }

        /// <summary>
        /// The group is looked up by external id, which is the tenant id. If several groups match,
        /// the first is used. An empty result or a null id throws.
        /// </summary>
        private async Task<long> GetEmbedGroupId(string tenantId)
        {
            var response = await _portalClient.GetAsync<Group[]>(ApiEndpoints.GroupsFromExternalGroupId(tenantId));

            if (!response.IsSuccess || response.Result == null)
            {
                var errorMessage = $"Error getting Looker group: {response.Error}";
                _telemetryClient.TrackTrace(errorMessage, Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Error);

                throw new JsonCustomFieldsException(errorMessage);
            }

            if (response.Result.Length == 0)
            {
                var errorMessage = $"Couldn't find Looker group with external id '{tenantId}'";
                _telemetryClient.TrackTrace(errorMessage, Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Error);

                throw new JsonCustomFieldsException(errorMessage);
            }

            var groupId = response.Result[0].id;
            if (groupId == null)
            {
                var errorMessage = $"Looker group with external id '{tenantId}' has null id";
                _telemetryClient.TrackTrace(errorMessage, Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Error);

                throw new JsonCustomFieldsException(errorMessage);
            }

            return groupId.Value;
        }

        /// <summary>
        /// Robot-log prefixes are checked first. They cannot match queue names, because "json_" and
        /// "jsonq_" differ at the fifth character.
        /// </summary>
        private string GetAttributePrefix(string attributeName)
        {
            if (attributeName.StartsWith(ATTRIBUTE_PREFIX_NUMERIC))
            {
                return ATTRIBUTE_PREFIX_NUMERIC;
            }
            if (attributeName.StartsWith(ATTRIBUTE_PREFIX_STRING))
            {
                return ATTRIBUTE_PREFIX_STRING;
            }
            // Queues
            if (attributeName.StartsWith(ATTRIBUTE_PREFIX_NUMERIC_QUEUE))
            {
                return ATTRIBUTE_PREFIX_NUMERIC_QUEUE;
            }
            if (attributeName.StartsWith(ATTRIBUTE_PREFIX_STRING_QUEUE))
            {
                return ATTRIBUTE_PREFIX_STRING_QUEUE;
            }
            throw new Exception($"Unsupported json attribute name {attributeName}");
        }

        private string GetAttributeType(string attributeName)
        {
            if (attributeName.StartsWith(ATTRIBUTE_PREFIX_NUMERIC) || attributeName.StartsWith(ATTRIBUTE_PREFIX_NUMERIC_QUEUE))
            {
                return "number";
            }
            if (attributeName.StartsWith(ATTRIBUTE_PREFIX_STRING) || attributeName.StartsWith(ATTRIBUTE_PREFIX_STRING_QUEUE))
            {
                return "string";
            }
            throw new Exception($"Unsupported json attribute name {attributeName}");
        }

        private string GetAttributeObjectType(string attributeName)
        {
            // Robots
            if (attributeName.StartsWith(ATTRIBUTE_PREFIX_NUMERIC) || attributeName.StartsWith(ATTRIBUTE_PREFIX_STRING))
            {
                return JsonObjectType.ROBOTLOG.ToString();
            }
            // Queues
            if (attributeName.StartsWith(ATTRIBUTE_PREFIX_NUMERIC_QUEUE) || attributeName.StartsWith(ATTRIBUTE_PREFIX_STRING_QUEUE))
            {
                return JsonObjectType.QUEUE.ToString();
            }

            throw new Exception($"Unsupported json attribute name {attributeName}");
        }
    }
}
