using System = global::System;

namespace OrchestratorCommon.Orchestrator
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.13.2.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface ISettingsClient
    {
        /// <summary>
        /// Gets all settings for the current tenant. Read more about [listing all settings](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_Get)
        /// </summary>
        /// <return>Settings. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfSettingsDto> GetAsync(string expand = null, string filter = null, string select = null, string orderby = null, int? top = null, int? skip = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a setting for the current tenant. Read more about [getting settings](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetById)
        /// </summary>
        /// <return>All settings. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfString> GetByIdAsync(string key, string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Updates the setting. Read more about [updating a setting](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_PutById)
        /// </summary>
        /// <return>All settings. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<SettingsDto> PutByIdAsync(string key, SettingsDto body = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Uploads a license file and activates an offline license on the Orchestrator instance. Read more about [activating a license offline](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_ActivateLicenseOffline)
        /// </summary>
        /// <param name="file">File to upload.</param>
        /// <return>Offline license successfully imported. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ActivateLicenseOfflineAsync(FileParameter file, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Activates an online license on the Orchestrator instance. Read more about [activating a license online](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_ActivateLicenseOnline)
        /// </summary>
        /// <return>Online license successfully activated. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ActivateLicenseOnlineAsync(SettingsActivateLicenseOnlineParameters body = null, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Online license deactivated.</returns>
        System.Threading.Tasks.Task DeactivateLicenseOnlineAsync(System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Deletes a list of settings for the current tenant.
        /// </summary>
        /// <return>Settings deleted.</return>
        System.Threading.Tasks.Task DeleteBulkAsync(SettingsDeleteBulkRequest body = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Releases the offline license from the Orchestrator instance. Read more about [deleting a license](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_DeleteLicense)
        /// </summary>
        /// <return>Offline license successfully released. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteLicenseAsync(System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets activity settings, such as retention periods, or the timespan before deleting activity data. Read more about [getting activity settings](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetActivitySettings)
        /// </summary>
        /// <return>Activity settings. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ActivitySettingsDto> GetActivitySettingsAsync(string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all authentication settings. Read more about [getting authentication settings](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetAuthenticationSettings)
        /// </summary>
        /// <return>All authentication settings. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ResponseDictionaryDto> GetAuthenticationSettingsAsync(string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets calendar data for jobs execution. Read more about [getting jobs calendar settings](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetCalendar)
        /// </summary>
        /// <return>The calendar object. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        [System.Obsolete]
        System.Threading.Tasks.Task<CalendarDto> GetCalendarAsync(string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the Orchestrator database connection string. Read more about [getting tenant default SQL database connection string](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetConnectionString)
        /// </summary>
        /// <return>A JSON string format result. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfString> GetConnectionStringAsync(string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the content of the license deactivation file. Read more about [getting content of the license deactivation file](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetDeactivateLicenseOffline)
        /// </summary>
        /// <return>License deactivation file. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfString> GetDeactivateLicenseOfflineAsync(string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the execution settings configuration of a scope. Read more about [getting the execution settings configuration of a scope](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetExecutionSettingsConfigurationByScope)
        /// </summary>
        /// <return>A list of execution settings configuration with inheritance information. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ExecutionSettingsConfiguration> GetExecutionSettingsConfigurationByScopeAsync(int scope, string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all languages supported in Orchestrator. Read more about [getting languages](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetLanguages)
        /// </summary>
        /// <return>All settings. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ListResultDtoOfLanguageInfo> GetLanguagesAsync(string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the license settings. Read more about [getting license settings](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetLicenseWithNoParameter)
        /// </summary>
        /// <return>The license. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<LicenseDto> GetLicenseAsync(string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the content of the license file. Read more about [getting content of the license file](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetLicenseOffline)
        /// </summary>
        /// <return>The license file. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfString> GetLicenseOfflineAsync(SettingsGetLicenseOfflineParameters body = null, string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a list of settings for a specific secure store type. Read more about [getting secure store type settings](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetSecureStoreConfigurationByStoretypename)
        /// </summary>
        /// <return>List of settings for a specific secure store type. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ODataValueOfIEnumerableOfConfigurationEntry> GetSecureStoreConfigurationByStoretypenameAsync(string storeTypeName, string expand = null, string filter = null, string select = null, string orderby = null, bool? count = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the list of available timezones. Read more about [getting timezones](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetTimezones)
        /// </summary>
        /// <return>The list of timezones.</return>
        System.Threading.Tasks.Task<ListResultDtoOfNameValueDto> GetTimezonesAsync(string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the the update settings. Read more about [getting update settings](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetUpdateSettings)
        /// </summary>
        /// <return>Update settings. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UpdateSettingsDto> GetUpdateSettingsAsync(string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all web settings, such as IP restrictions. Read more about [getting web settings](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_GetWebSettings)
        /// </summary>
        /// <return>All web settings. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ResponseDictionaryDto> GetWebSettingsAsync(string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Sets the calendar with data for jobs execution. The calendar specifies when jobs can be executed. Read more about [setting jobs calendar settings](https://docs.uipath.com/latest/reference#operation/Settings_GetCalendar)
        /// </summary>
        /// <return>Calendar set successfully. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        [System.Obsolete]
        System.Threading.Tasks.Task SetCalendarAsync(CalendarDto body = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Updates a list of settings for the current tenant. Read more about [updating settings in bulk](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_UpdateBulk)
        /// </summary>
        /// <return>Settings updated. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateBulkAsync(SettingsUpdateBulkParameters body = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Uploads and activates an online license on the Orchestrator instance. Read more about [updating an online license](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_UpdateLicenseOnline)
        /// </summary>
        /// <return>Online license successfully updated. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateLicenseOnlineAsync(System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Updates a setting for the current tenant. Read more about [updating a setting](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_UpdateUserSettings)
        /// </summary>
        /// <return>Settings updated.</return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<SettingsDto> UpdateUserSettingAsync(SettingsUpdateUserSettingParameters body = null, string expand = null, string select = null, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Upload a license file. The license is activated. Read more about [uploading a license file](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_UploadLicense)
        /// </summary>
        /// <param name="file">File to upload.</param>
        /// <return>License successfully uploaded. </return>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UploadLicenseAsync(FileParameter file, System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Verifies that an email settings are correct. Read more about [verifying email settings](https://docs.uipath.com/orchestrator/v2018.4/reference#operation/Settings_VerifySmtpSetting)
        /// </summary>
        /// <return>Is the email verified.</return>
        System.Threading.Tasks.Task VerifySmtpSettingAsync(SettingsVerifySmtpSettingParameters body = null, System.Threading.CancellationToken cancellationToken = default);
    }
}
