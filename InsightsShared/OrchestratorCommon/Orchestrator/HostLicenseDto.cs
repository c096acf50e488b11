namespace OrchestratorCommon.Orchestrator
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class HostLicenseDto
    {
        [JsonProperty("TenantsCount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? TenantsCount { get; set; }
    
        [JsonProperty("Id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
    
        [JsonProperty("ExpireDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? ExpireDate { get; set; }
    
        [JsonProperty("GracePeriodEndDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? GracePeriodEndDate { get; set; }
    
        [JsonProperty("GracePeriod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? GracePeriod { get; set; }
    
        [JsonProperty("VersionControl", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string VersionControl { get; set; }
    
        [JsonProperty("Allowed", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, long> Allowed { get; set; }
    
        [JsonProperty("Used", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, long> Used { get; set; }
    
        [JsonProperty("AttendedConcurrent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? AttendedConcurrent { get; set; }
    
        [JsonProperty("DevelopmentConcurrent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? DevelopmentConcurrent { get; set; }
    
        [JsonProperty("StudioXConcurrent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? StudioXConcurrent { get; set; }
    
        [JsonProperty("StudioProConcurrent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? StudioProConcurrent { get; set; }
    
        [JsonProperty("LicensedFeatures", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> LicensedFeatures { get; set; }
    
        [JsonProperty("IsRegistered", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsRegistered { get; set; }
    
        [JsonProperty("IsCommunity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsCommunity { get; set; }
    
        [JsonProperty("IsExpired", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsExpired { get; set; }
    
        [JsonProperty("CreationTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTimeOffset? CreationTime { get; set; }
    
        [JsonProperty("Code", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Code { get; set; }
    
        [JsonProperty("UserLicensingEnabled", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? UserLicensingEnabled { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class HostLicensesActivateLicenseOnlineParameters
    {
        [JsonProperty("licenseKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string LicenseKey { get; set; }
    
        [JsonProperty("environment", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Environment { get; set; }
    
        [JsonProperty("email", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Email { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class HostLicensesGetLicenseOfflineParameters
    {
        [JsonProperty("licenseKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string LicenseKey { get; set; }
    
        [JsonProperty("environment", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Environment { get; set; }
    
        [JsonProperty("email", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Email { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class LicenseDto
    {
        [JsonProperty("HostLicenseId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? HostLicenseId { get; set; }
    
        [JsonProperty("Id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
    
        [JsonProperty("ExpireDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? ExpireDate { get; set; }
    
        [JsonProperty("GracePeriodEndDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? GracePeriodEndDate { get; set; }
    
        [JsonProperty("GracePeriod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? GracePeriod { get; set; }
    
        [JsonProperty("VersionControl", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string VersionControl { get; set; }
    
        [JsonProperty("Allowed", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, long> Allowed { get; set; }
    
        [JsonProperty("Used", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, long> Used { get; set; }
    
        [JsonProperty("AttendedConcurrent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? AttendedConcurrent { get; set; }
    
        [JsonProperty("DevelopmentConcurrent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? DevelopmentConcurrent { get; set; }
    
        [JsonProperty("StudioXConcurrent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? StudioXConcurrent { get; set; }
    
        [JsonProperty("StudioProConcurrent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? StudioProConcurrent { get; set; }
    
        [JsonProperty("LicensedFeatures", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> LicensedFeatures { get; set; }
    
        [JsonProperty("IsRegistered", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsRegistered { get; set; }
    
        [JsonProperty("IsCommunity", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsCommunity { get; set; }
    
        [JsonProperty("IsExpired", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsExpired { get; set; }
    
        [JsonProperty("CreationTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTimeOffset? CreationTime { get; set; }
    
        [JsonProperty("Code", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Code { get; set; }
    
        [JsonProperty("UserLicensingEnabled", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? UserLicensingEnabled { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class HostLicensePerTenantDto
    {
        [JsonProperty("TenantId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? TenantId { get; set; }
    
        [JsonProperty("HostLicenseId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? HostLicenseId { get; set; }
    
        [JsonExtensionData]
        public IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties; }
            set { _additionalProperties = value; }
        }
        
        private IDictionary<string, object> _additionalProperties = new Dictionary<string, object>();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class EntryPointDataVariationDto
    {
        [JsonProperty("Content", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Content { get; set; }
    
        [JsonProperty("ContentType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public EntryPointDataVariationDtoContentType? ContentType { get; set; }
    
        [JsonProperty("Id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class EntryPointDto
    {
        [JsonProperty("UniqueId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Guid? UniqueId { get; set; }
    
        [JsonProperty("Path", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Path { get; set; }
    
        [JsonProperty("InputArguments", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string InputArguments { get; set; }
    
        [JsonProperty("OutputArguments", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string OutputArguments { get; set; }
    
        [JsonProperty("DataVariation", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public EntryPointDataVariationDto DataVariation { get; set; }
    
        [JsonProperty("Id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class ReleaseVersionDto
    {
        [JsonProperty("ReleaseId", Required = Newtonsoft.Json.Required.Always)]
        public long ReleaseId { get; set; }
    
        [System.ComponentModel.DataAnnotations.RequiredAttribute(AllowEmptyStrings = true)]
        [System.ComponentModel.DataAnnotations.StringLengthAttribute(50)]
        [JsonProperty("VersionNumber", Required = Newtonsoft.Json.Required.Always)]
        public string VersionNumber { get; set; }
    
        [JsonProperty("CreationTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTimeOffset? CreationTime { get; set; }
    
        [JsonProperty("ReleaseName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ReleaseName { get; set; }
    
        [JsonProperty("Id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class ArgumentMetadata
    {
        [JsonProperty("Input", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Input { get; set; }
    
        [JsonProperty("Output", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Output { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public class ProcessSettingsDto
    {
        [JsonProperty("ErrorRecordingEnabled", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? ErrorRecordingEnabled { get; set; }
    
        [JsonProperty("Duration", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Duration { get; set; }
    
        [JsonProperty("Frequency", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Frequency { get; set; }
    
        [JsonProperty("Quality", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Quality { get; set; }
    
        [JsonProperty("AutoStartProcess", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? AutoStartProcess { get; set; }
    
        [JsonProperty("AlwaysRunning", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? AlwaysRunning { get; set; }
    }
}
