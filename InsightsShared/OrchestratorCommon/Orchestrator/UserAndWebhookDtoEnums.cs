namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum UpdateInfoDtoReason for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum UpdateInfoDtoReason
    {

        /// <summary>Enum NonCompliantWithDifferentVersion for NonCompliantWithDifferentVersion</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NonCompliantWithDifferentVersion")]
        NonCompliantWithDifferentVersion = 0,

        /// <summary>Enum NonCompliantWithoutTargetVersion for NonCompliantWithoutTargetVersion</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NonCompliantWithoutTargetVersion")]
        NonCompliantWithoutTargetVersion = 1,

        /// <summary>Enum NotApplicableForOlderSessions for NotApplicableForOlderSessions</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NotApplicableForOlderSessions")]
        NotApplicableForOlderSessions = 2,

        /// <summary>Enum NotApplicableForMachineType for NotApplicableForMachineType</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NotApplicableForMachineType")]
        NotApplicableForMachineType = 3,

        /// <summary>Enum NotApplicableTemplateWithoutRobotSessions for NotApplicableTemplateWithoutRobotSessions</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NotApplicableTemplateWithoutRobotSessions")]
        NotApplicableTemplateWithoutRobotSessions = 4,

        /// <summary>Enum NotApplicableForPlatform for NotApplicableForPlatform</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NotApplicableForPlatform")]
        NotApplicableForPlatform = 5,

        /// <summary>Enum NotApplicableForTargetFramework for NotApplicableForTargetFramework</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NotApplicableForTargetFramework")]
        NotApplicableForTargetFramework = 6,

    }
}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum UserDtoLicenseType for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum UserDtoLicenseType
    {

        /// <summary>Enum NonProduction for NonProduction</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NonProduction")]
        NonProduction = 0,

        /// <summary>Enum Attended for Attended</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Attended")]
        Attended = 1,

        /// <summary>Enum Unattended for Unattended</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Unattended")]
        Unattended = 2,

        /// <summary>Enum Studio for Studio</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Studio")]
        Studio = 3,

        /// <summary>Enum Development for Development</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Development")]
        Development = 4,

        /// <summary>Enum RpaDeveloper for RpaDeveloper</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"RpaDeveloper")]
        RpaDeveloper = 5,

        /// <summary>Enum StudioX for StudioX</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"StudioX")]
        StudioX = 6,

        /// <summary>Enum CitizenDeveloper for CitizenDeveloper</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"CitizenDeveloper")]
        CitizenDeveloper = 7,

        /// <summary>Enum Headless for Headless</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Headless")]
        Headless = 8,

        /// <summary>Enum StudioPro for StudioPro</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"StudioPro")]
        StudioPro = 9,

        /// <summary>Enum RpaDeveloperPro for RpaDeveloperPro</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"RpaDeveloperPro")]
        RpaDeveloperPro = 10,

        /// <summary>Enum TestAutomation for TestAutomation</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"TestAutomation")]
        TestAutomation = 11,

        /// <summary>Enum AutomationCloud for AutomationCloud</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"AutomationCloud")]
        AutomationCloud = 12,

    }
}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum UserDtoType for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum UserDtoType
    {

        /// <summary>Enum User for User</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"User")]
        User = 0,

        /// <summary>Enum Robot for Robot</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Robot")]
        Robot = 1,

        /// <summary>Enum DirectoryUser for DirectoryUser</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DirectoryUser")]
        DirectoryUser = 2,

        /// <summary>Enum DirectoryGroup for DirectoryGroup</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DirectoryGroup")]
        DirectoryGroup = 3,

        /// <summary>Enum DirectoryRobot for DirectoryRobot</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DirectoryRobot")]
        DirectoryRobot = 4,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum UserEntityDtoType for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum UserEntityDtoType
    {

        /// <summary>Enum User for User</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"User")]
        User = 0,

        /// <summary>Enum Robot for Robot</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Robot")]
        Robot = 1,

        /// <summary>Enum DirectoryUser for DirectoryUser</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DirectoryUser")]
        DirectoryUser = 2,

        /// <summary>Enum DirectoryGroup for DirectoryGroup</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DirectoryGroup")]
        DirectoryGroup = 3,

        /// <summary>Enum DirectoryRobot for DirectoryRobot</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DirectoryRobot")]
        DirectoryRobot = 4,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum UserLoginAttemptDtoResult for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum UserLoginAttemptDtoResult
    {

        /// <summary>Enum Success for Success</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Success")]
        Success = 0,

        /// <summary>Enum InvalidUserNameOrEmailAddress for InvalidUserNameOrEmailAddress</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"InvalidUserNameOrEmailAddress")]
        InvalidUserNameOrEmailAddress = 1,

        /// <summary>Enum InvalidPassword for InvalidPassword</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"InvalidPassword")]
        InvalidPassword = 2,

        /// <summary>Enum UserIsNotActive for UserIsNotActive</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"UserIsNotActive")]
        UserIsNotActive = 3,

        /// <summary>Enum InvalidTenancyName for InvalidTenancyName</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"InvalidTenancyName")]
        InvalidTenancyName = 4,

        /// <summary>Enum TenantIsNotActive for TenantIsNotActive</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"TenantIsNotActive")]
        TenantIsNotActive = 5,

        /// <summary>Enum UserEmailIsNotConfirmed for UserEmailIsNotConfirmed</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"UserEmailIsNotConfirmed")]
        UserEmailIsNotConfirmed = 6,

        /// <summary>Enum UnknownExternalLogin for UnknownExternalLogin</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"UnknownExternalLogin")]
        UnknownExternalLogin = 7,

        /// <summary>Enum LockedOut for LockedOut</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"LockedOut")]
        LockedOut = 8,

        /// <summary>Enum UserPhoneNumberIsNotConfirmed for UserPhoneNumberIsNotConfirmed</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"UserPhoneNumberIsNotConfirmed")]
        UserPhoneNumberIsNotConfirmed = 9,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookJobDtoRuntimeType for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookJobDtoRuntimeType
    {

        /// <summary>Enum NonProduction for NonProduction</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NonProduction")]
        NonProduction = 0,

        /// <summary>Enum Attended for Attended</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Attended")]
        Attended = 1,

        /// <summary>Enum Unattended for Unattended</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Unattended")]
        Unattended = 2,

        /// <summary>Enum Studio for Studio</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Studio")]
        Studio = 3,

        /// <summary>Enum Development for Development</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Development")]
        Development = 4,

        /// <summary>Enum RpaDeveloper for RpaDeveloper</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"RpaDeveloper")]
        RpaDeveloper = 5,

        /// <summary>Enum StudioX for StudioX</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"StudioX")]
        StudioX = 6,

        /// <summary>Enum CitizenDeveloper for CitizenDeveloper</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"CitizenDeveloper")]
        CitizenDeveloper = 7,

        /// <summary>Enum Headless for Headless</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Headless")]
        Headless = 8,

        /// <summary>Enum StudioPro for StudioPro</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"StudioPro")]
        StudioPro = 9,

        /// <summary>Enum RpaDeveloperPro for RpaDeveloperPro</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"RpaDeveloperPro")]
        RpaDeveloperPro = 10,

        /// <summary>Enum TestAutomation for TestAutomation</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"TestAutomation")]
        TestAutomation = 11,

        /// <summary>Enum AutomationCloud for AutomationCloud</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"AutomationCloud")]
        AutomationCloud = 12,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookJobDtoState for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookJobDtoState
    {

        /// <summary>Enum Pending for Pending</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Pending")]
        Pending = 0,

        /// <summary>Enum Running for Running</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Running")]
        Running = 1,

        /// <summary>Enum Stopping for Stopping</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Stopping")]
        Stopping = 2,

        /// <summary>Enum Terminating for Terminating</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Terminating")]
        Terminating = 3,

        /// <summary>Enum Faulted for Faulted</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Faulted")]
        Faulted = 4,

        /// <summary>Enum Successful for Successful</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Successful")]
        Successful = 5,

        /// <summary>Enum Stopped for Stopped</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Stopped")]
        Stopped = 6,

        /// <summary>Enum Suspended for Suspended</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Suspended")]
        Suspended = 7,

        /// <summary>Enum Resumed for Resumed</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Resumed")]
        Resumed = 8,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookRobotDtoType for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookRobotDtoType
    {

        /// <summary>Enum NonProduction for NonProduction</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NonProduction")]
        NonProduction = 0,

        /// <summary>Enum Attended for Attended</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Attended")]
        Attended = 1,

        /// <summary>Enum Unattended for Unattended</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Unattended")]
        Unattended = 2,

        /// <summary>Enum Studio for Studio</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Studio")]
        Studio = 3,

        /// <summary>Enum Development for Development</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Development")]
        Development = 4,

        /// <summary>Enum RpaDeveloper for RpaDeveloper</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"RpaDeveloper")]
        RpaDeveloper = 5,

        /// <summary>Enum StudioX for StudioX</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"StudioX")]
        StudioX = 6,

        /// <summary>Enum CitizenDeveloper for CitizenDeveloper</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"CitizenDeveloper")]
        CitizenDeveloper = 7,

        /// <summary>Enum Headless for Headless</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Headless")]
        Headless = 8,

        /// <summary>Enum StudioPro for StudioPro</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"StudioPro")]
        StudioPro = 9,

        /// <summary>Enum RpaDeveloperPro for RpaDeveloperPro</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"RpaDeveloperPro")]
        RpaDeveloperPro = 10,

        /// <summary>Enum TestAutomation for TestAutomation</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"TestAutomation")]
        TestAutomation = 11,

        /// <summary>Enum AutomationCloud for AutomationCloud</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"AutomationCloud")]
        AutomationCloud = 12,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookSessionDtoLicenseErrorCode for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookSessionDtoLicenseErrorCode
    {

        /// <summary>Enum NoLicense for NoLicense</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NoLicense")]
        NoLicense = 0,

        /// <summary>Enum LicenseExpired for LicenseExpired</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"LicenseExpired")]
        LicenseExpired = 1,

        /// <summary>Enum LicenseUnregistered for LicenseUnregistered</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"LicenseUnregistered")]
        LicenseUnregistered = 2,

        /// <summary>Enum NoAvailableLicenses for NoAvailableLicenses</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NoAvailableLicenses")]
        NoAvailableLicenses = 3,

        /// <summary>Enum NotEnoughAvailableSlots for NotEnoughAvailableSlots</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NotEnoughAvailableSlots")]
        NotEnoughAvailableSlots = 4,

        /// <summary>Enum NotEnoughRuntimeLicenses for NotEnoughRuntimeLicenses</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"NotEnoughRuntimeLicenses")]
        NotEnoughRuntimeLicenses = 5,

        /// <summary>Enum LicenseIsAlreadyInUse for LicenseIsAlreadyInUse</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"LicenseIsAlreadyInUse")]
        LicenseIsAlreadyInUse = 6,

        /// <summary>Enum InvalidRequest for InvalidRequest</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"InvalidRequest")]
        InvalidRequest = 7,

        /// <summary>Enum SlotsExceedLicenseLimit for SlotsExceedLicenseLimit</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"SlotsExceedLicenseLimit")]
        SlotsExceedLicenseLimit = 8,

        /// <summary>Enum RuntimeDisabled for RuntimeDisabled</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"RuntimeDisabled")]
        RuntimeDisabled = 9,

        /// <summary>Enum ExternalNotSupported for ExternalNotSupported</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"ExternalNotSupported")]
        ExternalNotSupported = 10,

        /// <summary>Enum UsageExceedsLicenseLimit for UsageExceedsLicenseLimit</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"UsageExceedsLicenseLimit")]
        UsageExceedsLicenseLimit = 11,

        /// <summary>Enum LicenseNotCompatible for LicenseNotCompatible</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"LicenseNotCompatible")]
        LicenseNotCompatible = 12,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookSimpleJobDtoState for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookSimpleJobDtoState
    {

        /// <summary>Enum Pending for Pending</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Pending")]
        Pending = 0,

        /// <summary>Enum Running for Running</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Running")]
        Running = 1,

        /// <summary>Enum Stopping for Stopping</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Stopping")]
        Stopping = 2,

        /// <summary>Enum Terminating for Terminating</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Terminating")]
        Terminating = 3,

        /// <summary>Enum Faulted for Faulted</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Faulted")]
        Faulted = 4,

        /// <summary>Enum Successful for Successful</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Successful")]
        Successful = 5,

        /// <summary>Enum Stopped for Stopped</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Stopped")]
        Stopped = 6,

        /// <summary>Enum Suspended for Suspended</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Suspended")]
        Suspended = 7,

        /// <summary>Enum Resumed for Resumed</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Resumed")]
        Resumed = 8,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookSimpleUserDtoType for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookSimpleUserDtoType
    {

        /// <summary>Enum User for User</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"User")]
        User = 0,

        /// <summary>Enum Robot for Robot</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Robot")]
        Robot = 1,

        /// <summary>Enum DirectoryUser for DirectoryUser</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DirectoryUser")]
        DirectoryUser = 2,

        /// <summary>Enum DirectoryGroup for DirectoryGroup</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DirectoryGroup")]
        DirectoryGroup = 3,

        /// <summary>Enum DirectoryRobot for DirectoryRobot</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DirectoryRobot")]
        DirectoryRobot = 4,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookTaskAssignmentChangedDtoPriority for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookTaskAssignmentChangedDtoPriority
    {

        /// <summary>Enum Low for Low</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Low")]
        Low = 0,

        /// <summary>Enum Medium for Medium</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Medium")]
        Medium = 1,

        /// <summary>Enum High for High</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"High")]
        High = 2,

        /// <summary>Enum Critical for Critical</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Critical")]
        Critical = 3,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookTaskAssignmentChangedDtoType for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookTaskAssignmentChangedDtoType
    {

        /// <summary>Enum FormTask for FormTask</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"FormTask")]
        FormTask = 0,

        /// <summary>Enum ExternalTask for ExternalTask</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"ExternalTask")]
        ExternalTask = 1,

        /// <summary>Enum DocumentValidationTask for DocumentValidationTask</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DocumentValidationTask")]
        DocumentValidationTask = 2,

        /// <summary>Enum DocumentClassificationTask for DocumentClassificationTask</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DocumentClassificationTask")]
        DocumentClassificationTask = 3,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookTaskCompletedDtoPriority for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookTaskCompletedDtoPriority
    {

        /// <summary>Enum Low for Low</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Low")]
        Low = 0,

        /// <summary>Enum Medium for Medium</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Medium")]
        Medium = 1,

        /// <summary>Enum High for High</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"High")]
        High = 2,

        /// <summary>Enum Critical for Critical</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Critical")]
        Critical = 3,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookTaskCompletedDtoType for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookTaskCompletedDtoType
    {

        /// <summary>Enum FormTask for FormTask</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"FormTask")]
        FormTask = 0,

        /// <summary>Enum ExternalTask for ExternalTask</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"ExternalTask")]
        ExternalTask = 1,

        /// <summary>Enum DocumentValidationTask for DocumentValidationTask</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DocumentValidationTask")]
        DocumentValidationTask = 2,

        /// <summary>Enum DocumentClassificationTask for DocumentClassificationTask</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DocumentClassificationTask")]
        DocumentClassificationTask = 3,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookTaskCreatedDtoPriority for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookTaskCreatedDtoPriority
    {

        /// <summary>Enum Low for Low</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Low")]
        Low = 0,

        /// <summary>Enum Medium for Medium</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Medium")]
        Medium = 1,

        /// <summary>Enum High for High</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"High")]
        High = 2,

        /// <summary>Enum Critical for Critical</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Critical")]
        Critical = 3,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookTaskCreatedDtoType for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookTaskCreatedDtoType
    {

        /// <summary>Enum FormTask for FormTask</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"FormTask")]
        FormTask = 0,

        /// <summary>Enum ExternalTask for ExternalTask</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"ExternalTask")]
        ExternalTask = 1,

        /// <summary>Enum DocumentValidationTask for DocumentValidationTask</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DocumentValidationTask")]
        DocumentValidationTask = 2,

        /// <summary>Enum DocumentClassificationTask for DocumentClassificationTask</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"DocumentClassificationTask")]
        DocumentClassificationTask = 3,

    }

}

namespace OrchestratorCommon.Orchestrator {
    using System = global::System;

    /// <summary>
    /// Enum WebhookTaskDeletedDtoPriority for OrchestratorCommon.Orchestrator
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum WebhookTaskDeletedDtoPriority
    {

        /// <summary>Enum Low for Low</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Low")]
        Low = 0,

        /// <summary>Enum Medium for Medium</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Medium")]
        Medium = 1,

        /// <summary>Enum High for High</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"High")]
        High = 2,

        /// <summary>Enum Critical for Critical</summary>
        [global::System.Runtime.Serialization.EnumMember(Value = @"Critical")]
        Critical = 3,

    }

}
