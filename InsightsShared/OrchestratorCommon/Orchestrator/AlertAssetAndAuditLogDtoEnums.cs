/*
 * Defines the enums that the Orchestrator DTOs use for robot types, alerts, assets and audit logs.
 * Each member has an explicit integer and an EnumMember value equal to its own name. A converter
 * that honours EnumMemberAttribute, such as Newtonsoft's StringEnumConverter, therefore reads and
 * writes the member name, while numeric serialization uses the listed integer. The types hold no
 * logic and share no state; they only fix how wire strings, numbers and C# members map to each
 * other. Every type starts at 0, so a field that is never set reads as that type's first member.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace OrchestratorCommon.Orchestrator
{
    /// <summary>
    /// Robot type of an attended robot DTO, numbered 0 to 12 with no gaps. Renaming a member
    /// changes only its C# name, because the EnumMember value fixes the wire string. Renumbering
    /// changes what numeric payloads decode to; for example, 6 would stop meaning StudioX. The
    /// attribute marks the enum as generated by NJsonSchema, so hand edits are lost if it is
    /// generated again from the schema.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum AttendedRobotDtoRobotType
    {
        /// <summary>
        /// Value 0, so an AttendedRobotDtoRobotType that was never assigned reads as NonProduction
        /// rather than as a missing value.
        /// </summary>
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
        /// <summary>
        /// TestAutomation is 11 here but 9 in AlertDtoComponent. The two types are unrelated, so
        /// casting one into the other through int gives a different member.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"TestAutomation")]
        TestAutomation = 11,
        /// <summary>
        /// AutomationCloud (12) is the last member; appending new types after it keeps the existing
        /// numbers stable.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"AutomationCloud")]
        AutomationCloud = 12,
    }

    /// <summary>
    /// Product area that an alert refers to, numbered 0 to 11. Several names also appear in
    /// AuditLogDtoComponent with other numbers: Robots is 0 here and 5 there, and Queues is 6 here
    /// and 4 there. Converting between the two types must therefore go by name, not by an integer
    /// cast.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum AlertDtoComponent
    {
        /// <summary>
        /// Default member, so an alert component that was never set reads as Robots.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Robots")]
        Robots = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Transactions")]
        Transactions = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Schedules")]
        Schedules = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Jobs")]
        Jobs = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Process")]
        Process = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Tasks")]
        Tasks = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"Queues")]
        Queues = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"Folders")]
        Folders = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"PersonalWorkspaces")]
        PersonalWorkspaces = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"TestAutomation")]
        TestAutomation = 9,
        [System.Runtime.Serialization.EnumMember(Value = @"Insights")]
        Insights = 10,
        /// <summary>
        /// CloudRobots (11) is the last alert component; adding new members after it keeps earlier
        /// numbers unchanged.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"CloudRobots")]
        CloudRobots = 11,
    }

    /// <summary>
    /// Alert severity. Numbers rise from Info 0 through Success 1, Warn 2 and Error 3 to Fatal 4.
    /// Any ordering by the integer therefore places Success above Info and below Warn. Inserting a
    /// level in the middle would shift both that order and the numeric wire values.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum AlertDtoSeverity
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Info")]
        Info = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Success")]
        Success = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Warn")]
        Warn = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Error")]
        Error = 3,
        /// <summary>
        /// Fatal (4) is the highest severity; no named member exists above it.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Fatal")]
        Fatal = 4,
    }

    /// <summary>
    /// Read state of an alert, with only two values. The default 0 is Unread, so a newly created
    /// DTO counts as unread until its state is set.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum AlertDtoState
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Unread")]
        Unread = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Read")]
        Read = 1,
    }

    /// <summary>
    /// Kind of value an asset holds, numbered 0 to 7. AssetRobotValueDtoValueType and
    /// AssetUserValueDtoValueType repeat the same names with the same numbers. A cast through int
    /// between the three types therefore maps each member to its namesake:
    /// (AssetRobotValueDtoValueType)(int)AssetDtoValueType.Credential is Credential (5). Adding or
    /// renumbering a member in only one of them would break that match.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum AssetDtoValueType
    {
        /// <summary>
        /// Default member, so an asset value type that was never set reads as DBConnectionString.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"DBConnectionString")]
        DBConnectionString = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"HttpConnectionString")]
        HttpConnectionString = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Text")]
        Text = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Bool")]
        Bool = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Integer")]
        Integer = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Credential")]
        Credential = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"WindowsCredential")]
        WindowsCredential = 6,
        /// <summary>
        /// KeyValueList (7) is the last value type, and 0 to 7 cover every member.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"KeyValueList")]
        KeyValueList = 7,
    }

    /// <summary>
    /// Says whether an asset value is shared or held per robot. The default 0 is Global, so an
    /// unset scope reads as shared.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum AssetDtoValueScope
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Global")]
        Global = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"PerRobot")]
        PerRobot = 1,
    }

    /// <summary>
    /// Per-robot counterpart of AssetDtoValueType, with identical names and numbers; change the two
    /// together.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum AssetRobotValueDtoValueType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"DBConnectionString")]
        DBConnectionString = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"HttpConnectionString")]
        HttpConnectionString = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Text")]
        Text = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Bool")]
        Bool = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Integer")]
        Integer = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Credential")]
        Credential = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"WindowsCredential")]
        WindowsCredential = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"KeyValueList")]
        KeyValueList = 7,
    }

    /// <summary>
    /// Per-user counterpart of AssetDtoValueType, with identical names and numbers; keep all three
    /// asset value-type enums in step.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum AssetUserValueDtoValueType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"DBConnectionString")]
        DBConnectionString = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"HttpConnectionString")]
        HttpConnectionString = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Text")]
        Text = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Bool")]
        Bool = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Integer")]
        Integer = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Credential")]
        Credential = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"WindowsCredential")]
        WindowsCredential = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"KeyValueList")]
        KeyValueList = 7,
    }

    /// <summary>
    /// Action recorded in an audit log entry, numbered 0 to 38 with no gaps. Under a string enum
    /// converter, reading a string that matches no EnumMember value fails deserialization. A new
    /// action name from the server therefore needs a new member here before such entries can be
    /// read.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum AuditLogDtoAction
    {
        /// <summary>
        /// Unknown is 0, so an action that was never set, or that arrives as 0, reads as Unknown
        /// rather than as a real operation.
        /// </summary>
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
        /// <summary>
        /// BulkSave (38) is the last action; appending new actions after it keeps existing numbers
        /// meaning the same thing.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"BulkSave")]
        BulkSave = 38,
    }

    /// <summary>
    /// Component that an audit log entry concerns, numbered 0 to 37 with no gaps. It is unrelated
    /// to AlertDtoComponent despite the shared names; for example, Folders is 26 here but 7 there.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum AuditLogDtoComponent
    {
        /// <summary>
        /// Default member, so a component that was never set reads as Unknown.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"Unknown")]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Assets")]
        Assets = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Environments")]
        Environments = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Processes")]
        Processes = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Queues")]
        Queues = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Robots")]
        Robots = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"Roles")]
        Roles = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"Schedules")]
        Schedules = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"Users")]
        Users = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"Comments")]
        Comments = 9,
        [System.Runtime.Serialization.EnumMember(Value = @"Units")]
        Units = 10,
        [System.Runtime.Serialization.EnumMember(Value = @"Jobs")]
        Jobs = 11,
        [System.Runtime.Serialization.EnumMember(Value = @"Settings")]
        Settings = 12,
        [System.Runtime.Serialization.EnumMember(Value = @"Packages")]
        Packages = 13,
        [System.Runtime.Serialization.EnumMember(Value = @"License")]
        License = 14,
        [System.Runtime.Serialization.EnumMember(Value = @"Tenant")]
        Tenant = 15,
        [System.Runtime.Serialization.EnumMember(Value = @"Machines")]
        Machines = 16,
        [System.Runtime.Serialization.EnumMember(Value = @"Libraries")]
        Libraries = 17,
        [System.Runtime.Serialization.EnumMember(Value = @"Webhooks")]
        Webhooks = 18,
        [System.Runtime.Serialization.EnumMember(Value = @"ExecutionMedia")]
        ExecutionMedia = 19,
        [System.Runtime.Serialization.EnumMember(Value = @"Monitoring")]
        Monitoring = 20,
        [System.Runtime.Serialization.EnumMember(Value = @"CredentialStores")]
        CredentialStores = 21,
        [System.Runtime.Serialization.EnumMember(Value = @"DefaultCredentialStores")]
        DefaultCredentialStores = 22,
        [System.Runtime.Serialization.EnumMember(Value = @"TaskCatalogs")]
        TaskCatalogs = 23,
        [System.Runtime.Serialization.EnumMember(Value = @"Tasks")]
        Tasks = 24,
        [System.Runtime.Serialization.EnumMember(Value = @"Maintenance")]
        Maintenance = 25,
        [System.Runtime.Serialization.EnumMember(Value = @"Folders")]
        Folders = 26,
        [System.Runtime.Serialization.EnumMember(Value = @"DirectoryService")]
        DirectoryService = 27,
        [System.Runtime.Serialization.EnumMember(Value = @"Buckets")]
        Buckets = 28,
        [System.Runtime.Serialization.EnumMember(Value = @"DataRetentionPolicies")]
        DataRetentionPolicies = 29,
        [System.Runtime.Serialization.EnumMember(Value = @"TenantMove")]
        TenantMove = 30,
        [System.Runtime.Serialization.EnumMember(Value = @"Secrets")]
        Secrets = 31,
        [System.Runtime.Serialization.EnumMember(Value = @"PersonalWorkspaces")]
        PersonalWorkspaces = 32,
        [System.Runtime.Serialization.EnumMember(Value = @"CloudSubscriptions")]
        CloudSubscriptions = 33,
        [System.Runtime.Serialization.EnumMember(Value = @"TestSets")]
        TestSets = 34,
        [System.Runtime.Serialization.EnumMember(Value = @"TestSetSchedules")]
        TestSetSchedules = 35,
        [System.Runtime.Serialization.EnumMember(Value = @"TestDataQueues")]
        TestDataQueues = 36,
        /// <summary>
        /// TestDataQueueItems (37) is the last component; appending after it leaves earlier numbers
        /// stable.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"TestDataQueueItems")]
        TestDataQueueItems = 37,
    }

    /// <summary>
    /// Kind of principal that performed an audited action, numbered 0 to 4. The default 0 is User,
    /// so an unset user type cannot be told apart from an explicit User.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum AuditLogDtoUserType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"User")]
        User = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Robot")]
        Robot = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"DirectoryUser")]
        DirectoryUser = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"DirectoryGroup")]
        DirectoryGroup = 3,
        /// <summary>
        /// DirectoryRobot (4) is the highest user type.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = @"DirectoryRobot")]
        DirectoryRobot = 4,
    }
}
