/*
 * Describes one JSON custom field and turns it into the engine-specific column or path expression,
 * a display label and grouping keys. SqlPath depends on the static SchemaType, which every
 * instance shares, so it must be set before any path is read. Label and the keys depend only on
 * the instance's own values. The Is...Type helpers compare type names case-insensitively, and
 * SqlPath uses IsStringType to decide whether a Snowflake path gets the string suffix.
 */
using InsightsPortal.DataAccess;
using Newtonsoft.Json;

namespace InsightsPortal.JsonCustomFields
{
    public class JsonCustomField
    {
        /// <summary>
        /// This is a process-wide setting read by SqlPath, so changing it changes the path of every
        /// field at once. A value other than SqlServer or Snowflake makes SqlPath throw.
        /// </summary>
        public static SchemaType SchemaType;
        public const string NUMBER_TYPE = "number";
        public const string STRING_TYPE = "string";
        public const string STRING_POSTFIX = "::string";
        public const string JSON_NAME = "JSON:";
        public const string JSON_QUEUE_NAME = "JSONQUEUE:";
        public const string COMMON_FIELD_PREFIX_ROBOTLOGS = "RAWMESSAGEJSON:";
        public const string UNIQUE_FIELD_PREFIX_ROBOTLOGS = "RAWMESSAGEJSONPROCESS:";
        public const string DYNAMIC_PROPERTIES = "DynamicProperties:";

        [JsonProperty("FieldName")]
        public string FieldName { get; set; }

        [JsonProperty("FieldType")]
        public string FieldType { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null leaves the property at its false default
        /// instead of failing on a non-nullable bool.
        /// </summary>
        [JsonProperty("Enabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool Enabled { get; set; }

        [JsonProperty("Common", NullValueHandling = NullValueHandling.Ignore)]
        public bool Common { get; set; }

        [JsonProperty("DatabaseRecordId")]
        public long DatabaseRecordId { get; set; }

        [JsonProperty("LookerLabelAttributeId")]
        public long LookerLabelAttributeId { get; set; }

        [JsonProperty("LookerVisibilityAttributeId")]
        public long LookerVisibilityAttributeId { get; set; }

        [JsonProperty("LookerSqlAttributeId")]
        public long LookerSqlAttributeId { get; set; }

        [JsonProperty("ObjectName")]
        public string ObjectName { get; set; }

        [JsonProperty("QueueJsonType")]
        public string QueueJsonType { get; set; }

        // SqlServer ETL uses a fixed number of columns for this feature, this value will be used to create the column name
        [JsonProperty("FieldNumber")]
        public string FieldNumber { get; set; }

        [JsonProperty("State")]
        public string State { get; set; }

        public string SqlPath
        {
            get
            {
                // SQL Server has no per-field path: each field maps to a fixed numbered column
                // chosen by its type and FieldNumber.
                if (SchemaType == SchemaType.SqlServer)
                {
                    if (string.IsNullOrEmpty(this.FieldNumber))
                        throw new System.Exception("JsonCustomField.FieldNumber is not set");

                    // by convention the fixed number of columns will be used to store in sql server
                    switch (this.FieldType?.ToLowerInvariant())
                    {
                        // FieldType is lowered first, so "String" with FieldNumber "3" gives
                        // JsonString3. A null or any other type falls to default and throws.
                        case STRING_TYPE:
                            return "JsonString" + this.FieldNumber;
                        case NUMBER_TYPE:
                            return "JsonNumber" + this.FieldNumber;
                        default:
                            throw new System.Exception("Unknown " + this.FieldType + " type for JsonSetting");
                    }
                }

                if (SchemaType == SchemaType.Snowflake)
                {
                    // For Snowflake the path is built from prefix constants and quoted names. Only
                    // string fields get STRING_POSTFIX; number fields and any other type get none.
                    string stringPostFix = string.Empty;
                    if (IsStringType(this.FieldType))
                    {
                        stringPostFix = STRING_POSTFIX;
                    }

                    // Without a QueueJsonType the RAWMESSAGEJSON prefixes are used. Common fields
                    // omit ObjectName, and other fields put the quoted ObjectName between the
                    // prefix and the field name.
                    if (string.IsNullOrEmpty(this.QueueJsonType))
                    {
                        if (!Common)
                        {
                            return $"{UNIQUE_FIELD_PREFIX_ROBOTLOGS}\"{ObjectName}\":\"{FieldName}\"{stringPostFix}";
                        }

                        return $"{COMMON_FIELD_PREFIX_ROBOTLOGS}\"{FieldName}\"{stringPostFix}";
                    }
                    else
                    {
                        // With a QueueJsonType, the type name is written directly before the
                        // prefix with no separator. For example, OUTPUT with ObjectName Invoice,
                        // FieldName amount, a string type and not Common gives
                        // OUTPUTJSONQUEUE:"Invoice":DynamicProperties:"amount"::string.
                        if (!Common)
                        {
                            return $"{QueueJsonType}{JSON_QUEUE_NAME}\"{ObjectName}\":{DYNAMIC_PROPERTIES}\"{FieldName}\"{stringPostFix}";
                        }

                        return $"{QueueJsonType}{JSON_NAME}{DYNAMIC_PROPERTIES}\"{FieldName}\"{stringPostFix}";
                    }
                }

                // Reached only when SchemaType is neither SqlServer nor Snowflake.
                throw new System.Exception("Unsupported schema type");
            }
        }

        /// <summary>
        /// Builds a dot-separated label from FieldName, prefixed by a word for the queue type when
        /// one is set, then by ObjectName unless Common. For example, Invoice, ANALYTICSDATA,
        /// amount and not Common gives Invoice.Analytics.amount.
        /// </summary>
        public string Label
        {
            get
            {
                string tableLabel = this.FieldName;
                if (!string.IsNullOrEmpty(this.QueueJsonType))
                {
                    string jsonTypeTableName = "";
                    // QueueJsonType must equal the enum name exactly, since this comparison is
                    // case-sensitive; any other non-empty value throws.
                    if (this.QueueJsonType == InsightsPortal.JsonCustomFields.QueueJsonType.SPECIFICDATA.ToString("G"))
                    {
                        jsonTypeTableName = "Specific";
                    }
                    else if (this.QueueJsonType == InsightsPortal.JsonCustomFields.QueueJsonType.ANALYTICSDATA.ToString("G"))
                    {
                        jsonTypeTableName = "Analytics";
                    }
                    else if (this.QueueJsonType == InsightsPortal.JsonCustomFields.QueueJsonType.OUTPUT.ToString("G"))
                    {
                        jsonTypeTableName = "Output";
                    }
                    else
                    {
                        throw new System.Exception("Unsupported QueueJsonType " + this.QueueJsonType);
                    }

                    tableLabel = jsonTypeTableName + "." + tableLabel;
                }

                if (!this.Common)
                {
                    tableLabel = this.ObjectName + "." + tableLabel;
                }

                return tableLabel;
            }
        }

        /// <summary>
        /// Joins object, queue type and field name with " - $$ - ", and null parts interpolate as
        /// empty text. ObjectTypeKey is the same without the field name, and
        /// JsonCustomFieldsConverter uses it to group fields.
        /// </summary>
        public string Key
        {
            get
            {
                return $"{ObjectName} - $$ - {QueueJsonType} - $$ - {FieldName}";
            }
        }

        public string ObjectTypeKey
        {
            get
            {
                return $"{ObjectName} - $$ - {this.QueueJsonType}";
            }
        }

        /// <summary>
        /// Turns the field off and blanks its identifying values, so Key and Label no longer match
        /// the former field. FieldType, FieldNumber and the record and attribute ids are left
        /// unchanged.
        /// </summary>
        public void DisableField()
        {
            Enabled = false;
            this.ObjectName = string.Empty;
            this.FieldName = string.Empty;
            this.QueueJsonType = string.Empty;
            this.Common = false;
        }

        /// <summary>
        /// Ordinal, case-insensitive match against NUMBER_TYPE; null returns false.
        /// </summary>
        public static bool IsNumericType(string fieldType)
        {
            return System.String.Equals(NUMBER_TYPE, fieldType, System.StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsStringType(string fieldType)
        {
            return System.String.Equals(STRING_TYPE, fieldType, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Compares two type names case-insensitively. Two nulls count as the same; one null does
        /// not.
        /// </summary>
        public static bool IsSameType(string fieldType1, string fieldType2)
        {
            return System.String.Equals(fieldType1, fieldType2, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
