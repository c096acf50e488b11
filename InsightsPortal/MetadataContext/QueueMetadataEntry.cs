/*
 * Shape of one queue metadata row, used both as the update payload and as the result of
 * GetQueueMetadataAsync through its lower-case JSON keys. The values are nullable so
 * MetadataHandler can tell a missing value, replaced with 1.0, from a given one.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace InsightsPortal.MetadataContext
{
    public class QueueMetadataEntry
    {
        /// <summary>
        /// Not bound by UpdateMetadataAsync; it is only filled when rows are read back.
        /// </summary>
        [JsonProperty("id")]
        public long? Id { get; set; }

        /// <summary>
        /// Must equal, case-sensitively, a queue name the tenant already has, or
        /// UpdateMetadataAsync skips the entry.
        /// </summary>
        [JsonProperty("queuename")]
        public string QueueName { get; set; }

        [JsonProperty("queuetimeinminutes")]
        public double? QueueTimeInMinutes { get; set; }

        [JsonProperty("costperhour")]
        public double? CostPerHour { get; set; }

        [JsonProperty("field1value")]
        public double? Field1Value { get; set; }

        [JsonProperty("field2value")]
        public double? Field2Value { get; set; }

        [JsonProperty("field3value")]
        public double? Field3Value { get; set; }

        [JsonProperty("field4value")]
        public double? Field4Value { get; set; }

        [JsonProperty("field5value")]
        public double? Field5Value { get; set; }

        [JsonProperty("field6value")]
        public double? Field6Value { get; set; }

        [JsonProperty("field7value")]
        public double? Field7Value { get; set; }

        [JsonProperty("field8value")]
        public double? Field8Value { get; set; }

        [JsonProperty("field9value")]
        public double? Field9Value { get; set; }

        [JsonProperty("field10value")]
        public double? Field10Value { get; set; }
    }
}
