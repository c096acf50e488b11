namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum ProcessDtoProjectType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Undefined")]
        Undefined = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Process")]
        Process = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"ProcessLibrary")]
        ProcessLibrary = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"BusinessProcess")]
        BusinessProcess = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"BusinessProcessLibrary")]
        BusinessProcessLibrary = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"TestAutomationProcess")]
        TestAutomationProcess = 5,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum ProcessScheduleDtoRuntimeType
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

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum QueueItemEventDtoAction
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Create")]
        Create = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Edit")]
        Edit = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Delete")]
        Delete = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Status")]
        Status = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Retry")]
        Retry = 4,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum ResourceType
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

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum ResourceType2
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

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum RobotAssetDtoValueType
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

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum RobotDtoType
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

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum RobotType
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

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum RobotType2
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

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum RobotWithLicenseDtoType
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

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum RobotsFromFolderModelType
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

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum RobotsFromFolderModelUserType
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
    public enum RuntimeType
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

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v12.0.0.0)")]
    public enum RuntimeType2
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
