/*
 * Reads SQL Server settings from configuration and builds T-SQL that adds or drops a column's
 * sensitivity classification. Names are bracket-quoted, text values are single-quoted and the rank
 * is cut down to letters before they are spliced into the statement. The constants supply common
 * label, information-type and rank values.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.Linq;

namespace Common.Util 
{
    public static class DatabaseUtils
    {
        public static readonly string LOW_RANK = "LOW";
        public static readonly string CRITICAL_RANK = "CRITICAL";
        public static readonly string GDPR_LABEL = "Confidential - GDPR";
        public static readonly string NONSENSITIVE_LABEL = "General";
        public static readonly string CONTACT_INFO_TYPE = "Contact Info";
        public static readonly string NONSENSITIVE_TYPE = "General";

        public static string GetSchema(IConfiguration config)
        {
            // Falls back to dbo when the key is absent.
            return config["sqlServer:schema"] ?? "dbo";
        }

        public static bool SupportsSensitivityClassifiction(IConfiguration config)
        {
            // An absent key means false, and a value other than true or false (ignoring case)
            // makes Boolean.Parse throw FormatException.
            return Boolean.Parse(config["sqlServer:supportsSensitivityClassification"] ?? "false");
        }

        public static string AddSensitivityClassificationSql(string schema, string table, string column, string label, string informationType, string rank)
        {
            // Example: dbo, Users, Email, "Confidential - GDPR", "Contact Info", "CRITICAL" gives
            // ADD SENSITIVITY CLASSIFICATION TO [dbo].[Users].[Email] WITH(LABEL = 'Confidential -
            // GDPR', INFORMATION_TYPE = 'Contact Info', RANK = CRITICAL).
            return $"ADD SENSITIVITY CLASSIFICATION TO [{EscapeIdentifier(schema)}].[{EscapeIdentifier(table)}].[{EscapeIdentifier(column)}] WITH(LABEL = '{EscapeLiteral(label)}', INFORMATION_TYPE = '{EscapeLiteral(informationType)}', RANK = {KeywordOnly(rank)})";
        }

        public static string RemoveSensitivityClassificationSql(string schema, string table, string column)
        {
            return $"DROP SENSITIVITY CLASSIFICATION FROM [{EscapeIdentifier(schema)}].[{EscapeIdentifier(table)}].[{EscapeIdentifier(column)}]";
        }

        private static string EscapeIdentifier(string name)
        {
            // Doubling ] keeps a name such as a]b inside its brackets as [a]]b], and null passes
            // through, interpolating as empty text.
            return name?.Replace("]", "]]");
        }

        private static string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        private static string KeywordOnly(string keyword)
        {
            // Keeps letters only, so "CRITICAL;" becomes "CRITICAL".
            return keyword == null ? null : new string(keyword.Where(char.IsLetter).ToArray());
        }
    }
}
