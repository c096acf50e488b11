using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class QueueDefinitionDto 
    {
        /// <summary>
        /// Gets or sets the name of the queue definition.
        /// The name of the queue.
        ///     It can be: alphanumeric, include '.', '_', '-', must start with an alphabetic or underscore, and have max length of 50 characters.
        /// 
        /// </summary>
        [JsonProperty("Name", Required = Required.DisallowNull)]
        [Required(AllowEmptyStrings = true)]
        public string Name { get; set; }
        
        [JsonProperty("Description", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; set; }
        
        /// <summary>
        /// Gets or sets the maximum automatic retries.
        /// The maximum number of times that Orchestrator tries to process an item if a retriable exception has been encountered.
        /// 
        /// </summary>
        [JsonProperty("MaxNumberOfRetries", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? MaxNumberOfRetries { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether automatically retry is enabled.
        /// If the queue is allowed to mark as Failed an item that has already been retried the maximum number of times with a retriable exception.
        /// 
        /// </summary>
        [JsonProperty("AcceptAutomaticallyRetry", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? AcceptAutomaticallyRetry { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether enforce unique reference is enabled
        /// If the references for items must be unique+.
        /// 
        /// </summary>
        [JsonProperty("EnforceUniqueReference", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? EnforceUniqueReference { get; set; }
        
        /// <summary>
        /// Gets or sets the specific data json schema.
        /// The schema for QueueItem SpecificContent property.
        /// 
        /// Note: Both JSON schema draft v4 and v7+ are supported.
        ///     If you are using one of the following editors to create your schema, please ensure to include the $schema property at the beginning of your schema file.
        ///         - Visual Studio Code: "$schema": "http://json-schema.org/draft-07/schema#"
        /// 
        /// </summary>
        [JsonProperty("SpecificDataJsonSchema", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string SpecificDataJsonSchema { get; set; }
        
        /// <summary>
        /// Gets or sets the Output data json schema.
        /// The schema for QueueItem Output property.
        /// 
        /// Note: Both JSON schema draft v4 and v7+ are supported.
        ///     If you are using one of the following editors to create your schema, please ensure to include the $schema property at the beginning of your schema file.
        ///         - Visual Studio Code: "$schema": "http://json-schema.org/draft-07/schema#"
        /// 
        /// </summary>
        [JsonProperty("OutputDataJsonSchema", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string OutputDataJsonSchema { get; set; }
        
        /// <summary>
        /// Gets or sets the analytics data json schema.
        /// The schema for QueueItem AnalyticsData property.
        /// 
        /// Note: Both JSON schema draft v4 and v7+ are supported.
        ///     If you are using one of the following editors to create your schema, please ensure to include the $schema property at the beginning of your schema file.
        ///         - Visual Studio Code: "$schema": "http://json-schema.org/draft-07/schema#"
        /// 
        /// </summary>
        [JsonProperty("AnalyticsDataJsonSchema", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string AnalyticsDataJsonSchema { get; set; }
        
        [JsonProperty("CreationTime", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTimeOffset? CreationTime { get; set; }
        
        /// <summary>
        /// Gets or sets the process schedule.
        /// </summary>
        [JsonProperty("ProcessScheduleId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? ProcessScheduleId { get; set; }
        
        /// <summary>
        /// Gets or sets the SLA in minutes.
        /// </summary>
        [JsonProperty("SlaInMinutes", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [System.ComponentModel.DataAnnotations.Range(0, 2147483647)]
        public int? SlaInMinutes { get; set; }
        
        /// <summary>
        /// Gets or sets the SLA risk in minutes.
        /// </summary>
        [JsonProperty("RiskSlaInMinutes", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [System.ComponentModel.DataAnnotations.Range(0, 2147483647)]
        public int? RiskSlaInMinutes { get; set; }
        
        [JsonProperty("ReleaseId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? ReleaseId { get; set; }
        
        [JsonProperty("IsProcessInCurrentFolder", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsProcessInCurrentFolder { get; set; }
        
        /// <summary>
        /// Gets or sets the count of folders.
        /// </summary>
        [JsonProperty("FoldersCount", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? FoldersCount { get; set; }
        
        [JsonProperty("OrganizationUnitId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [System.Obsolete]
        public long? OrganizationUnitId { get; set; }
        
        [JsonProperty("OrganizationUnitFullyQualifiedName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [System.Obsolete]
        public string OrganizationUnitFullyQualifiedName { get; set; }
        
        [JsonProperty("Id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
    
    }

}
