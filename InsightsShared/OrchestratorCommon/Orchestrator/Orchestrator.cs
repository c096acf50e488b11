namespace OrchestratorCommon.Orchestrator
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;

    /// <summary>Operation log entity type</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum AuditLogEntityDtoAction
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Unknown")]
        Unknown = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Create")]
        Create = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Update")]
        Update = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Delete")]
        Delete = 3,
    
        [System.Runtime.Serialization.EnumMember(Value = @"StartJob")]
        StartJob = 4,
    
        [System.Runtime.Serialization.EnumMember(Value = @"StopJob")]
        StopJob = 5,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Associate")]
        Associate = 6,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Upload")]
        Upload = 7,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ChangeStatus")]
        ChangeStatus = 8,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Import")]
        Import = 9,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ChangePassword")]
        ChangePassword = 10,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Register")]
        Register = 11,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Toggle")]
        Toggle = 12,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ResetPassword")]
        ResetPassword = 13,
    
        [System.Runtime.Serialization.EnumMember(Value = @"PasswordResetAttempt")]
        PasswordResetAttempt = 14,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Download")]
        Download = 15,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Acknowledge")]
        Acknowledge = 16,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Activate")]
        Activate = 17,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Assign")]
        Assign = 18,
    
        [System.Runtime.Serialization.EnumMember(Value = @"BulkUpload")]
        BulkUpload = 19,
    
        [System.Runtime.Serialization.EnumMember(Value = @"UpdateFeature")]
        UpdateFeature = 20,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ResumeJob")]
        ResumeJob = 21,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Start")]
        Start = 22,
    
        [System.Runtime.Serialization.EnumMember(Value = @"End")]
        End = 23,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Skip")]
        Skip = 24,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Unassign")]
        Unassign = 25,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Deactivate")]
        Deactivate = 26,
    
        [System.Runtime.Serialization.EnumMember(Value = @"CreateBlobFileSas")]
        CreateBlobFileSas = 27,
    
        [System.Runtime.Serialization.EnumMember(Value = @"DeleteBlobFile")]
        DeleteBlobFile = 28,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Move")]
        Move = 29,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Set")]
        Set = 30,
    
        [System.Runtime.Serialization.EnumMember(Value = @"StartDelete")]
        StartDelete = 31,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ExploreStart")]
        ExploreStart = 32,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ExploreEnd")]
        ExploreEnd = 33,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Save")]
        Save = 34,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Convert")]
        Convert = 35,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Forward")]
        Forward = 36,
    
        [System.Runtime.Serialization.EnumMember(Value = @"BulkComplete")]
        BulkComplete = 37,
    
        [System.Runtime.Serialization.EnumMember(Value = @"BulkSave")]
        BulkSave = 38,
    }
    
    /// <summary>Status of this Operation</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum BulkItemDtoOfStringStatus
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Continue")]
        Continue = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"SwitchingProtocols")]
        SwitchingProtocols = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Processing")]
        Processing = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"EarlyHints")]
        EarlyHints = 3,
    
        [System.Runtime.Serialization.EnumMember(Value = @"OK")]
        OK = 4,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Created")]
        Created = 5,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Accepted")]
        Accepted = 6,
    
        [System.Runtime.Serialization.EnumMember(Value = @"NonAuthoritativeInformation")]
        NonAuthoritativeInformation = 7,
    
        [System.Runtime.Serialization.EnumMember(Value = @"NoContent")]
        NoContent = 8,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ResetContent")]
        ResetContent = 9,
    
        [System.Runtime.Serialization.EnumMember(Value = @"PartialContent")]
        PartialContent = 10,
    
        [System.Runtime.Serialization.EnumMember(Value = @"MultiStatus")]
        MultiStatus = 11,
    
        [System.Runtime.Serialization.EnumMember(Value = @"AlreadyReported")]
        AlreadyReported = 12,
    
        [System.Runtime.Serialization.EnumMember(Value = @"IMUsed")]
        IMUsed = 13,
    
        [System.Runtime.Serialization.EnumMember(Value = @"MultipleChoices")]
        MultipleChoices = 14,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Ambiguous")]
        Ambiguous = 15,
    
        [System.Runtime.Serialization.EnumMember(Value = @"MovedPermanently")]
        MovedPermanently = 16,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Moved")]
        Moved = 17,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Found")]
        Found = 18,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Redirect")]
        Redirect = 19,
    
        [System.Runtime.Serialization.EnumMember(Value = @"SeeOther")]
        SeeOther = 20,
    
        [System.Runtime.Serialization.EnumMember(Value = @"RedirectMethod")]
        RedirectMethod = 21,
    
        [System.Runtime.Serialization.EnumMember(Value = @"NotModified")]
        NotModified = 22,
    
        [System.Runtime.Serialization.EnumMember(Value = @"UseProxy")]
        UseProxy = 23,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Unused")]
        Unused = 24,
    
        [System.Runtime.Serialization.EnumMember(Value = @"TemporaryRedirect")]
        TemporaryRedirect = 25,
    
        [System.Runtime.Serialization.EnumMember(Value = @"RedirectKeepVerb")]
        RedirectKeepVerb = 26,
    
        [System.Runtime.Serialization.EnumMember(Value = @"PermanentRedirect")]
        PermanentRedirect = 27,
    
        [System.Runtime.Serialization.EnumMember(Value = @"BadRequest")]
        BadRequest = 28,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Unauthorized")]
        Unauthorized = 29,
    
        [System.Runtime.Serialization.EnumMember(Value = @"PaymentRequired")]
        PaymentRequired = 30,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Forbidden")]
        Forbidden = 31,
    
        [System.Runtime.Serialization.EnumMember(Value = @"NotFound")]
        NotFound = 32,
    
        [System.Runtime.Serialization.EnumMember(Value = @"MethodNotAllowed")]
        MethodNotAllowed = 33,
    
        [System.Runtime.Serialization.EnumMember(Value = @"NotAcceptable")]
        NotAcceptable = 34,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ProxyAuthenticationRequired")]
        ProxyAuthenticationRequired = 35,
    
        [System.Runtime.Serialization.EnumMember(Value = @"RequestTimeout")]
        RequestTimeout = 36,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Conflict")]
        Conflict = 37,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Gone")]
        Gone = 38,
    
        [System.Runtime.Serialization.EnumMember(Value = @"LengthRequired")]
        LengthRequired = 39,
    
        [System.Runtime.Serialization.EnumMember(Value = @"PreconditionFailed")]
        PreconditionFailed = 40,
    
        [System.Runtime.Serialization.EnumMember(Value = @"RequestEntityTooLarge")]
        RequestEntityTooLarge = 41,
    
        [System.Runtime.Serialization.EnumMember(Value = @"RequestUriTooLong")]
        RequestUriTooLong = 42,
    
        [System.Runtime.Serialization.EnumMember(Value = @"UnsupportedMediaType")]
        UnsupportedMediaType = 43,
    
        [System.Runtime.Serialization.EnumMember(Value = @"RequestedRangeNotSatisfiable")]
        RequestedRangeNotSatisfiable = 44,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ExpectationFailed")]
        ExpectationFailed = 45,
    
        [System.Runtime.Serialization.EnumMember(Value = @"MisdirectedRequest")]
        MisdirectedRequest = 46,
    
        [System.Runtime.Serialization.EnumMember(Value = @"UnprocessableEntity")]
        UnprocessableEntity = 47,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Locked")]
        Locked = 48,
    
        [System.Runtime.Serialization.EnumMember(Value = @"FailedDependency")]
        FailedDependency = 49,
    
        [System.Runtime.Serialization.EnumMember(Value = @"UpgradeRequired")]
        UpgradeRequired = 50,
    
        [System.Runtime.Serialization.EnumMember(Value = @"PreconditionRequired")]
        PreconditionRequired = 51,
    
        [System.Runtime.Serialization.EnumMember(Value = @"TooManyRequests")]
        TooManyRequests = 52,
    
        [System.Runtime.Serialization.EnumMember(Value = @"RequestHeaderFieldsTooLarge")]
        RequestHeaderFieldsTooLarge = 53,
    
        [System.Runtime.Serialization.EnumMember(Value = @"UnavailableForLegalReasons")]
        UnavailableForLegalReasons = 54,
    
        [System.Runtime.Serialization.EnumMember(Value = @"InternalServerError")]
        InternalServerError = 55,
    
        [System.Runtime.Serialization.EnumMember(Value = @"NotImplemented")]
        NotImplemented = 56,
    
        [System.Runtime.Serialization.EnumMember(Value = @"BadGateway")]
        BadGateway = 57,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ServiceUnavailable")]
        ServiceUnavailable = 58,
    
        [System.Runtime.Serialization.EnumMember(Value = @"GatewayTimeout")]
        GatewayTimeout = 59,
    
        [System.Runtime.Serialization.EnumMember(Value = @"HttpVersionNotSupported")]
        HttpVersionNotSupported = 60,
    
        [System.Runtime.Serialization.EnumMember(Value = @"VariantAlsoNegotiates")]
        VariantAlsoNegotiates = 61,
    
        [System.Runtime.Serialization.EnumMember(Value = @"InsufficientStorage")]
        InsufficientStorage = 62,
    
        [System.Runtime.Serialization.EnumMember(Value = @"LoopDetected")]
        LoopDetected = 63,
    
        [System.Runtime.Serialization.EnumMember(Value = @"NotExtended")]
        NotExtended = 64,
    
        [System.Runtime.Serialization.EnumMember(Value = @"NetworkAuthenticationRequired")]
        NetworkAuthenticationRequired = 65,
    }
    
    /// <summary>Priority represents the importance of an Asset</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum BulkTasksCompletionRequestPriority
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Low")]
        Low = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Medium")]
        Medium = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"High")]
        High = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Critical")]
        Critical = 3,
    }
    
    /// <summary>Priority represents the importance of an Asset</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum BulkTasksDataUpdateRequestPriority
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Low")]
        Low = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Medium")]
        Medium = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"High")]
        High = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Critical")]
        Critical = 3,
    }
    
    /// <summary>Represents the RobotServerType - BYOS, BYOM, ACR or ACR_Manual</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum CloudTemplateDtoMachinePoolType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"BYOS")]
        BYOS = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"BYOM")]
        BYOM = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ACR")]
        ACR = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ACR_Manual")]
        ACR_Manual = 3,
    }
    
    public static class Constants
    {
        public const string LANGUAGE_SETTING_KEY = "Abp.Localization.DefaultLanguageName";
        public const string TIMEZONE_SETTING_KEY = "Abp.Timing.TimeZone";
        public const string GLOBAL_TENANT_HEADER_NAME = "X-UIPATH-TenantGlobalId";
        public const string ORCHESTRATOR_CLIENT_NAME = "Orchestrator";
        
        // User Settings
        public const string TENANT_SELECT_KEY = "Id";
        public const string TENANT_SELECT_NAME = "Name";
    }
    
    /// <summary>Credential store type.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum CredentialStoreResourceDtoType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"AssetCredential")]
        AssetCredential = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"RobotCredential")]
        RobotCredential = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"BucketCredential")]
        BucketCredential = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Secrets")]
        Secrets = 3,
    }
    
    /// <summary>Resource type.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum CredentialStoresSetDefaultStoreForResourceTypeParametersResourceType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"AssetCredential")]
        AssetCredential = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"RobotCredential")]
        RobotCredential = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"BucketCredential")]
        BucketCredential = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Secrets")]
        Secrets = 3,
    }
    
    /// <summary>Resource type.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum DefaultCredentialStoreDtoResourceType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"AssetCredential")]
        AssetCredential = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"RobotCredential")]
        RobotCredential = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"BucketCredential")]
        BucketCredential = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Secrets")]
        Secrets = 3,
    }
    
    /// <summary>The assignment type.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum DomainUserAssignmentDtoUserType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"User")]
        User = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Robot")]
        Robot = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"DirectoryUser")]
        DirectoryUser = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"DirectoryGroup")]
        DirectoryGroup = 3,
    
        [System.Runtime.Serialization.EnumMember(Value = @"DirectoryRobot")]
        DirectoryRobot = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum ExtendedFolderDtoFeedType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Undefined")]
        Undefined = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Processes")]
        Processes = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Libraries")]
        Libraries = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"PersonalWorkspace")]
        PersonalWorkspace = 3,
    
        [System.Runtime.Serialization.EnumMember(Value = @"FolderHierarchy")]
        FolderHierarchy = 4,
    }
    
    /// <summary>Robot Type.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum ExtendedRobotDtoType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"NonProduction")]
        NonProduction = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Attended")]
        Attended = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Unattended")]
        Unattended = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Studio")]
        Studio = 3,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Development")]
        Development = 4,
    
        [System.Runtime.Serialization.EnumMember(Value = @"RpaDeveloper")]
        RpaDeveloper = 5,
    
        [System.Runtime.Serialization.EnumMember(Value = @"StudioX")]
        StudioX = 6,
    
        [System.Runtime.Serialization.EnumMember(Value = @"CitizenDeveloper")]
        CitizenDeveloper = 7,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Headless")]
        Headless = 8,
    
        [System.Runtime.Serialization.EnumMember(Value = @"StudioPro")]
        StudioPro = 9,
    
        [System.Runtime.Serialization.EnumMember(Value = @"RpaDeveloperPro")]
        RpaDeveloperPro = 10,
    
        [System.Runtime.Serialization.EnumMember(Value = @"TestAutomation")]
        TestAutomation = 11,
    
        [System.Runtime.Serialization.EnumMember(Value = @"AutomationCloud")]
        AutomationCloud = 12,
    }
}
