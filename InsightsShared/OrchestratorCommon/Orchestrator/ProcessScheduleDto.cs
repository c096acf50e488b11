using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class ProcessScheduleDto 
    {
        [JsonProperty("Enabled", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? Enabled { get; set; }
        
        [JsonProperty("Name", Required = Required.DisallowNull)]
        [Required(AllowEmptyStrings = true)]
        [StringLength(255)]
        public string Name { get; set; }
        
        [JsonProperty("ReleaseId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? ReleaseId { get; set; }
        
        [JsonProperty("ReleaseKey", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ReleaseKey { get; set; }
        
        [JsonProperty("ReleaseName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ReleaseName { get; set; }
        
        [JsonProperty("PackageName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string PackageName { get; set; }
        
        [JsonProperty("EnvironmentName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string EnvironmentName { get; set; }
        
        [JsonProperty("EnvironmentId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string EnvironmentId { get; set; }
        
        [JsonProperty("JobPriority", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProcessScheduleDtoJobPriority? JobPriority { get; set; }
        
        /// <summary>
        /// Gets or sets the process runtime type.
        /// Acceptable values are: Unattended, NonProduction, Development, InstantTest, JobsCount
        /// 
        /// </summary>
        [JsonProperty("RuntimeType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProcessScheduleDtoRuntimeType? RuntimeType { get; set; }
        
        [JsonProperty("StartProcessCron", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string StartProcessCron { get; set; }
        
        [JsonProperty("StartProcessCronDetails", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string StartProcessCronDetails { get; set; }
        
        [JsonProperty("StartProcessCronSummary", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string StartProcessCronSummary { get; set; }
        
        /// <summary>
        /// Gets or sets the next start process occurrence.
        /// The next start process occurrence.
        /// 
        /// He is relevant in case the process is triggered at a specific date.
        /// Format <ISO_8601> documented here: https://en.wikipedia.org/wiki/ISO_8601.
        /// 
        /// </summary>
        [JsonProperty("StartProcessNextOccurrence", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTimeOffset? StartProcessNextOccurrence { get; set; }
        
        [JsonProperty("StartStrategy", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? StartStrategy { get; set; }
        
        [JsonProperty("ExecutorRobots", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<RobotExecutorDto> ExecutorRobots { get; set; }
        
        [JsonProperty("StopProcessExpression", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string StopProcessExpression { get; set; }
        
        [JsonProperty("StopStrategy", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProcessScheduleDtoStopStrategy? StopStrategy { get; set; }
        
        [JsonProperty("KillProcessExpression", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string KillProcessExpression { get; set; }
        
        [JsonProperty("ExternalJobKey", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ExternalJobKey { get; set; }
        
        [JsonProperty("TimeZoneId", Required = Required.DisallowNull)]
        [Required(AllowEmptyStrings = true)]
        [StringLength(80)]
        public string TimeZoneId { get; set; }
        
        /// <summary>
        /// Gets or sets the IANA time zone identifier.
        /// 
        /// Note that this property has priority over TimeZoneId.
        /// It is advised to move to the standard IANA format.
        /// Learn more: https://en.wikipedia.org/wiki/Tz_database
        /// 
        /// </summary>
        [JsonProperty("TimeZoneIana", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string TimeZoneIana { get; set; }
        
        [JsonProperty("UseCalendar", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [System.Obsolete]
        public bool? UseCalendar { get; set; }
        
        [JsonProperty("CalendarId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? CalendarId { get; set; }
        
        [JsonProperty("CalendarName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string CalendarName { get; set; }
        
        [JsonProperty("StopProcessDate", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTimeOffset? StopProcessDate { get; set; }
        
        [JsonProperty("InputArguments", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [StringLength(10000)]
        public string InputArguments { get; set; }
        
        [JsonProperty("QueueDefinitionId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? QueueDefinitionId { get; set; }
        
        [JsonProperty("QueueDefinitionName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string QueueDefinitionName { get; set; }
        
        /// <summary>
        /// Gets or sets the item activation threshold (X).
        /// For a queue, the Orchestrator starts processing its n pending items only when:
        ///  - there are at least (n >= X) pending items; or
        ///  - if there are less than X pending items, only if the oldest one is at least as old as the AgeActivationThreshold (Y), which is stored in the queue definition
        /// More details at https://docs.uipath.com/orchestrator/docs/creating-queues#section-spam-safeguard .
        /// 
        /// </summary>
        [JsonProperty("ItemsActivationThreshold", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [System.ComponentModel.DataAnnotations.Range(1D, 10000D)]
        public long? ItemsActivationThreshold { get; set; }
        
        /// <summary>
        /// Gets or sets the items per job activation target.
        /// 
        /// </summary>
        [JsonProperty("ItemsPerJobActivationTarget", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [System.ComponentModel.DataAnnotations.Range(1D, 10000D)]
        public long? ItemsPerJobActivationTarget { get; set; }
        
        /// <summary>
        /// Gets or sets the max jobs for activation.
        /// 
        /// </summary>
        [JsonProperty("MaxJobsForActivation", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [System.ComponentModel.DataAnnotations.Range(1, 10000)]
        public int? MaxJobsForActivation { get; set; }
        
        [JsonProperty("ResumeOnSameContext", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? ResumeOnSameContext { get; set; }
        
        [JsonProperty("MachineRobots", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<MachineRobotDto> MachineRobots { get; set; }
        
        [JsonProperty("Id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
    
    }

}
