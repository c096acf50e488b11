/*
 * Converts custom field settings between the UI shape, where fields are nested under an object
 * name and queue type, and the flat JsonCustomField list. The two overloads reverse each other
 * only for the values they copy. Flattening sets no FieldNumber or State, and grouping reduces
 * State to a Ready or Processing status.
 */
using System.Collections.Generic;

namespace InsightsPortal.JsonCustomFields
{
    public static class JsonCustomFieldsConverter
    {
        public static List<JsonCustomField> Convert(List<UIJsonObject> entries)
        {
            var items = new List<JsonCustomField>();
            foreach (var entry in entries)
            {
                var objectName = entry.ObjectName;
                var queueJsonType = entry.QueueJsonType;
                // Every field inherits its parent's ObjectName and QueueJsonType, so one entry
                // with three fields yields three items.
                foreach (var field in entry.Fields)
                {
                    items.Add(new JsonCustomField
                    {
                        Common = field.Common,
                        FieldName = field.Name,
                        FieldType = field.Type,
                        ObjectName = objectName,
                        Enabled = field.Enabled,
                        QueueJsonType = queueJsonType
                    });
                }
            }

            return items;
        }

        public static List<UIJsonObject> Convert(List<JsonCustomField> entries)
        {
            var items = new List<UIJsonObject>();
            // The dictionary finds an existing group by ObjectTypeKey, while the list keeps groups
            // in the order they first appear.
            var jsonObjects = new Dictionary<string, UIJsonObject>();
            foreach (var entry in entries)
            {
                string objectTypeKey = entry.ObjectTypeKey;
                if (!jsonObjects.ContainsKey(objectTypeKey))
                {
                    var jsonObject = new UIJsonObject()
                    {
                        ObjectName = entry.ObjectName,
                        QueueJsonType = entry.QueueJsonType
                    };
                    jsonObject.Fields = new List<UIJsonCustomField>();

                    jsonObjects[objectTypeKey] = jsonObject;
                    items.Add(jsonObject);
                }

                // Status is Ready only when State exactly equals the name of JsonEtlStatus.Ready;
                // null or any other text becomes Processing.
                jsonObjects[objectTypeKey].Fields.Add(
                    new UIJsonCustomField
                    {
                        Name = entry.FieldName,
                        Common = entry.Common,
                        Enabled = entry.Enabled,
                        Type = entry.FieldType,
                        Status = string.Equals(JsonEtlStatus.Ready.ToString(), entry.State) ? JsonEtlStatus.Ready : JsonEtlStatus.Processing
                    });
            }

            return items;
        }
    }
}
