/*
 * Fills a template by replacing each double-brace placeholder with the HTML-encoded value of the
 * same key from a JSON object. A missing value is traced with the template path and raised as
 * ArgumentNullException, which the SMTP handler answers with 400.
 */
using Common.Telemetry;
using InsightsPortal.Email.Constants;
using Microsoft.ApplicationInsights.DataContracts;
using Newtonsoft.Json.Linq;
using System;
using System.Text.RegularExpressions;

namespace InsightsPortal.Email.Helpers
{
    public class EmailContentAssembler : IEmailContentAssembler
    {
        private readonly IInsightsTelemetryClient _telemetryClient;

        public EmailContentAssembler(IInsightsTelemetryClient telemetryClient)
        {
            _telemetryClient = telemetryClient;
        }

        /// <summary>
        /// Use regex to find all keywords and replace with dynamicTemplateData.
        /// </summary>
        public string Assemble(string templateFilePath, string templateContent, JObject dynamicTemplateData)
        {
            var regex = new Regex(EmailTemplateConstants.EmailTemplatesRegexPattern);
            // The lazy ".*?" makes "{{a}} and {{b}}" two matches. Since "." skips newlines, a
            // placeholder split across lines is left untouched.
            var content = regex.Replace(templateContent, match =>
            {
                var keyword = match.Groups[1].Value.Trim();
                var value = dynamicTemplateData[keyword];
                if (value == null)
                {
                    var message = $"[EmailTemplate] [{templateFilePath}] has issue to find value for keyword: {keyword}, which is not found in dynamicTemplateData: {dynamicTemplateData}.";
                    _telemetryClient.TrackTrace(message, SeverityLevel.Error);
                    throw new ArgumentNullException(message);
                }

                // HTML-encodes the value for the HTML body, e.g. "A&B" becomes "A&amp;B".
                return System.Net.WebUtility.HtmlEncode(value.ToString());
            });

            return content;
        }
    }
}
