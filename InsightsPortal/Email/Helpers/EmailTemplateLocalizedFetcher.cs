/*
 * Loads an email template for a type and locale from under the host content root. When the
 * localized file is missing it falls back to the English file. The path actually read goes back
 * through the out parameter so callers can name it in errors. If both files are absent, this is
 * traced and raised as FileNotFoundException; read failures are traced and rethrown unchanged.
 */
using Common.Telemetry;
using InsightsPortal.Email.Constants;
using Microsoft.ApplicationInsights.DataContracts;
using System;
using System.IO;

namespace InsightsPortal.Email.Helpers
{
    public class EmailTemplateLocalizedFetcher : IEmailTemplateFetcher
    {
        private readonly IInsightsTelemetryClient _telemetryClient;
        private readonly string _hostContentRoot;

        /// <param name="hostContentRoot">The root physical path</param>
        public EmailTemplateLocalizedFetcher(IInsightsTelemetryClient telemetryClient, string hostContentRoot)
        {
            _telemetryClient = telemetryClient;
            _hostContentRoot = hostContentRoot;
        }

        public string GetTemplate(EmailTemplateConstants.EmailTemplateType emailTemplateType, string locale, out string templateFilePath)
        {
            templateFilePath = GetTemplateFilePath(emailTemplateType, locale);

            // Try to fall back to default locale.
            if (!File.Exists(templateFilePath))
            {
                // No warning when the locale is already "en". The comparison is ordinal, so "EN"
                // warns and then tries "en".
                if (!EmailTemplateConstants.EmailTemplatesDefaultLocal.Equals(locale))
                {
                    // Only track trace when trying to fallback to default language.
                    var fallbackMessage = $"[EmailTemplate] [{templateFilePath}] does not exist. Falls to default locale '{EmailTemplateConstants.EmailTemplatesDefaultLocal}'.";
                    _telemetryClient.TrackTrace(fallbackMessage, SeverityLevel.Warning);
                }

                templateFilePath = GetTemplateFilePath(emailTemplateType, EmailTemplateConstants.EmailTemplatesDefaultLocal);
                if (!File.Exists(templateFilePath))
                {
                    var notFoundMessage = $"[EmailTemplate] [{templateFilePath}] does not exist.";
                    _telemetryClient.TrackTrace(notFoundMessage, SeverityLevel.Error);
                    throw new FileNotFoundException(notFoundMessage);
                }
            }

            try
            {
                return File.ReadAllText(templateFilePath);
            }
            catch (Exception e)
            {
                var unexpectedMessage = $"[EmailTemplate] [{templateFilePath}] has issue to read. Exception: {e}";
                _telemetryClient.TrackTrace(unexpectedMessage, SeverityLevel.Error);

                // A bare throw keeps the original exception type and stack for the caller.
                throw;
            }
        }

        private string GetTemplateFilePath(EmailTemplateConstants.EmailTemplateType emailTemplateType, string locale)
        {
            // Locale "fr" gives "translation-fr.html". GetFileName keeps only the last path
            // segment, so a locale such as "a/b" yields "b.html".
            var templateFileName = Path.GetFileName($"{EmailTemplateConstants.EmailTemplatesFilePrefix}-{locale}.html");
            // Gives <root>/ClientApp/build/static/EmailTemplates/UserInvite/translation-fr.html,
            // with the enum name as the folder.
            return Path.Combine(_hostContentRoot, EmailTemplateConstants.EmailTemplatesDirectoryPath, emailTemplateType.ToString(), templateFileName);
        }
    }
}
