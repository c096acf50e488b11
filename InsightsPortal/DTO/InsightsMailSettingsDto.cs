/*
 * Mail server settings exist here in two JSON shapes: the Insights classes use camelCase names and
 * the Looker classes snake_case ones. Each Looker class copies its values field by field into the
 * matching Insights class. A request body wraps the Looker shape under "data". The test variants
 * add a success flag and an error text to the plain settings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace InsightsPortal.DTO
{
    /// <summary>
    /// camelCase form of the settings: an Id, the SSL version list and the default-mail flag,
    /// beside one nested custom server block.
    /// </summary>
    public class InsightsMailSettingsDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("customMailSettings")]
        public InsightsCustomMailSettingsDto CustomMailSettings { get; set; }
        [JsonProperty("sslVersions")]
        public IList<string> SslVersions { get; set; }
        /// <summary>
        /// Nullable, so a body without "useDefaultMail" leaves null here, which differs from an
        /// explicit false.
        /// </summary>
        [JsonProperty("useDefaultMail")]
        public bool? UseDefaultMail { get; set; }
    }

    public class InsightsCustomMailSettingsDto
    {
        [JsonProperty("address")]
        public string Address { get; set; }
        /// <summary>
        /// This flag and Port are not nullable, so a missing JSON field deserializes as false or 0,
        /// never null.
        /// </summary>
        [JsonProperty("enableStarttlsAuto")]
        public bool EnableStartTlsAuto { get; set; }
        [JsonProperty("from")]
        public string From { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("port")]
        public int Port { get; set; }
        [JsonProperty("sslVersion")]
        public string SslVersion { get; set; }
        [JsonProperty("userName")]
        public string UserName { get; set; }
    }

    /// <summary>
    /// Adds the outcome of a test send, a flag and an error text, to the camelCase settings.
    /// </summary>
    public class InsightsTestCustomMailSettingsDto : InsightsMailSettingsDto
    {
        [JsonProperty("testSuccess")]
        public bool TestSuccess { get; set; }
        [JsonProperty("testError")]
        public string TestError { get; set; }
    }

    // Used for deserializing api request
    public class LookerTestCustomMailSettingsRequestDto
    {
        /// <summary>
        /// The payload sits under "data" in snake_case form; ToInsightsMailSettingsDto turns it
        /// into the camelCase form.
        /// </summary>
        [JsonProperty("data")]
        public LookerMailSettingsDto Data { get; set; }
    }

    // Used when communicating with looker
    public class LookerMailSettingsDto
    {
        public InsightsMailSettingsDto ToInsightsMailSettingsDto()
        {
            // A null CustomMailSettings stays null through the ?. call. SslVersions is assigned by
            // reference, so both objects share one list instance.
            return new InsightsMailSettingsDto
            {
                CustomMailSettings = CustomMailSettings?.ToInsightsCustomMailSettings(),
                Id = Id,
                SslVersions = SslVersions,
                UseDefaultMail = UseDefaultMail
            };
        }

        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("custom_mail_settings")]
        public LookerCustomMailSettingsDto CustomMailSettings { get; set; }
        [JsonProperty("ssl_versions")]
        public IList<string> SslVersions { get; set; }
        [JsonProperty("use_default_mail")]
        public bool? UseDefaultMail { get; set; }
    }

    // Used when communicating with looker
    public class LookerCustomMailSettingsDto
    {
        /// <summary>
        /// Copies the seven fields one to one; only the JSON names differ, e.g.
        /// "enable_starttls_auto" becomes "enableStarttlsAuto".
        /// </summary>
        public InsightsCustomMailSettingsDto ToInsightsCustomMailSettings()
        {
            return new InsightsCustomMailSettingsDto
            {
                Address = Address,
                EnableStartTlsAuto = EnableStartTlsAuto,
                From = From,
                Password = Password,
                Port = Port,
                SslVersion = SslVersion,
                UserName = UserName
            };
        }

        [JsonProperty("address")]
        public string Address { get; set; }
        [JsonProperty("enable_starttls_auto")]
        public bool EnableStartTlsAuto { get; set; }
        [JsonProperty("from")]
        public string From { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("port")]
        public int Port { get; set; }
        [JsonProperty("ssl_version")]
        public string SslVersion { get; set; }
        [JsonProperty("user_name")]
        public string UserName { get; set; }
    }

    // Used in communicating with looker
    public class LookerTestCustomMailSettingsDto : LookerMailSettingsDto
    {
        public InsightsTestCustomMailSettingsDto ToInsightsTestCustomMailSettings()
        {
            // Repeats the copy in ToInsightsMailSettingsDto instead of calling it, so a new
            // settings field must be added in both methods.
            return new InsightsTestCustomMailSettingsDto
            {
                TestError = TestError,
                TestSuccess = TestSuccess,
                Id = Id,
                CustomMailSettings = CustomMailSettings?.ToInsightsCustomMailSettings(),
                SslVersions = SslVersions,
                UseDefaultMail = UseDefaultMail
            };
        }
        
        [JsonProperty("test_success")]
        public bool TestSuccess { get; set; }
        [JsonProperty("test_error")]
        public string TestError { get; set; }
    }
}
