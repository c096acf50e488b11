// Stand-in for Snowflake, its SQL part: takes the SQL text that the Snowflake.Data driver sends, checks
// that it holds one statement, rewrites the few forms where Snowflake's dialect and DuckDB's differ (the rule table
// below), and puts the bound values in place of the `?` markers. Not part of the product.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandIns
{
    public static class SnowflakeSql
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private const string Name = @"(""[^""]*""|[\w$]+)";

        /// <summary>Functions of Snowflake that DuckDB lacks, made on every DuckDB connection.</summary>
        public static readonly string[] Macros =
        {
            "CREATE TEMP MACRO SYSDATE() AS timezone('UTC', now())",
            "CREATE TEMP MACRO PARSE_JSON(s) AS json(s)",
        };

        /// <summary>Where Snowflake's SQL and DuckDB's differ, in order; a rule that leaves nothing means "accepted without effect".</summary>
        private static readonly (Regex Find, MatchEvaluator Replace)[] Rules =
        {
            // Warehouses, roles, grants and tasks do not exist here.
            (new Regex(@"^\s*((CREATE(\s+OR\s+REPLACE)?|ALTER|DROP)\s+(WAREHOUSE|ROLE|TASK)|GRANT|REVOKE|EXECUTE\s+TASK|USE\s+(WAREHOUSE|ROLE|SECONDARY\s+ROLES))\b.*", Options),
                m => ""),
            // A database is an in-memory DuckDB database, with the PUBLIC schema that Snowflake gives each new one.
            (new Regex(@"^\s*CREATE\s+(OR\s+REPLACE\s+)?(TRANSIENT\s+)?DATABASE\s+(IF\s+NOT\s+EXISTS\s+)?" + Name + ".*", Options),
                m => (m.Groups[1].Success ? $"DETACH DATABASE IF EXISTS {m.Groups[4].Value}; " : "")
                     + $"ATTACH {m.Groups[3].Value}':memory:' AS {m.Groups[4].Value}; CREATE SCHEMA IF NOT EXISTS {m.Groups[4].Value}.PUBLIC"),
            (new Regex(@"^\s*DROP\s+DATABASE\s+(IF\s+EXISTS\s+)?" + Name + ".*", Options),
                m => $"DETACH DATABASE {m.Groups[1].Value}{m.Groups[2].Value}"),
            (new Regex(@"^\s*USE\s+(DATABASE\s+)?(?!SCHEMA\b)" + Name + @"\s*$", Options),
                m => $"USE {m.Groups[2].Value}.PUBLIC"),
            (new Regex(@"^\s*USE\s+SCHEMA\s+", Options),
                m => "USE "),
            // SELECT TOP n ... is SELECT ... LIMIT n.
            (new Regex(@"^\s*SELECT\s+TOP\s+(\d+)\s+(.*)$", Options),
                m => $"SELECT {m.Groups[2].Value} LIMIT {m.Groups[1].Value}"),
            // TABLE(FLATTEN(array)) gives one row per element, its column VALUE.
            (new Regex(@"\bTABLE\s*\(\s*FLATTEN\s*\(\s*(?:INPUT\s*=>\s*)?([^()]+?)\s*\)\s*\)", Options),
                m => $"(SELECT unnest(json_extract_string({m.Groups[1].Value}, '$[*]')) AS VALUE)"),
            // In a new table: semi-structured columns hold JSON, and AUTOINCREMENT columns draw from a sequence.
            (new Regex(@"^\s*CREATE\s+(OR\s+REPLACE\s+)?TABLE\s+(IF\s+NOT\s+EXISTS\s+)?(" + Name + @"(\." + Name + ")*).*", Options),
                m => CreateTable(m.Value, m.Groups[3].Value)),
        };

        private static string CreateTable(string statement, string table)
        {
            var parts = Regex.Matches(table, Name).Select(part => part.Value.Trim('"')).ToList();
            var sequences = new StringBuilder();
            statement = Regex.Replace(statement, @"\b(VARIANT|OBJECT|ARRAY)\b", "JSON", Options);
            statement = Regex.Replace(statement, @"(\w+)(\s+\w+\s+)(?:AUTOINCREMENT|IDENTITY)(\s*\(\s*\d+\s*,\s*\d+\s*\))?", m =>
            {
                var sequence = string.Join(".", parts.SkipLast(1).Append($"{parts[^1]}_{m.Groups[1].Value}_SEQ").Select(part => $"\"{part}\""));
                sequences.Append($"CREATE SEQUENCE IF NOT EXISTS {sequence}; ");
                return $"{m.Groups[1].Value}{m.Groups[2].Value}DEFAULT nextval('{sequence.Replace("'", "''")}')";
            }, Options);
            return sequences + statement;
        }

        /// <summary>The DuckDB text for one Snowflake request (null: accepted without effect), or an error for the driver.</summary>
        public static string Translate(string sqlText, JsonObject bindings)
        {
            var statements = Statements(sqlText);
            if (statements.Count == 0)
            {
                throw new SnowflakeError(900, "42000", "Empty SQL statement.");
            }
            if (statements.Count > 1)
            {
                throw new SnowflakeError(8, "0A000", $"Actual statement count {statements.Count} did not match the desired statement count 1.");
            }
            var sql = statements[0];
            foreach (var (find, replace) in Rules)
            {
                if (find.IsMatch(sql))
                {
                    sql = find.Replace(sql, replace);
                }
            }
            return string.IsNullOrWhiteSpace(sql) ? null : Bind(sql, bindings);
        }

        /// <summary>The statements of the text, without comments and the semicolons between them.</summary>
        public static List<string> Statements(string sql)
        {
            var statements = new List<string>();
            var current = new StringBuilder();
            foreach (var (kind, text) in Pieces(sql))
            {
                if (kind == Piece.Comment)
                {
                    current.Append(' ');
                }
                else if (kind == Piece.Code && text == ";")
                {
                    statements.Add(current.ToString());
                    current.Clear();
                }
                else
                {
                    current.Append(text);
                }
            }
            statements.Add(current.ToString());
            return statements.Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()).ToList();
        }

        /// <summary>Puts each bound value, as a SQL literal, in the place of its `?` marker (numbered from 1 in order).</summary>
        private static string Bind(string sql, JsonObject bindings)
        {
            var result = new StringBuilder();
            int index = 0;
            foreach (var (kind, text) in Pieces(sql))
            {
                if (kind == Piece.Code && text == "?")
                {
                    index++;
                    var binding = bindings?[index.ToString(CultureInfo.InvariantCulture)]
                        ?? throw new SnowflakeError(2049, "07002", $"Bind variable ? not set (position {index}).");
                    result.Append(Literal((string)binding["type"], binding["value"]));
                }
                else
                {
                    result.Append(text);
                }
            }
            return result.ToString();
        }

        private static string Literal(string type, JsonNode value)
        {
            if (value == null)
            {
                return "NULL";
            }
            if (value is not JsonValue)
            {
                throw new SnowflakeError(2040, "22000", "Array binding is not supported here.");
            }
            var text = value.ToString();
            switch (type?.ToUpperInvariant())
            {
                case "TEXT":
                    return "'" + text.Replace("'", "''") + "'";
                case "FIXED" when Regex.IsMatch(text, @"^-?\d+(\.\d+)?$"):
                    return text;
                case "REAL" when double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _):
                    return $"CAST('{text}' AS DOUBLE)";
                case "BOOLEAN" when bool.TryParse(text, out var flag):
                    return flag ? "TRUE" : "FALSE";
                case "BOOLEAN" when text is "1" or "0":
                    return text == "1" ? "TRUE" : "FALSE";
                default:
                    throw new SnowflakeError(2040, "22000", $"Unsupported bind of type {type}: '{text}'.");
            }
        }

        private enum Piece { Code, Quoted, Comment }

        /// <summary>Cuts SQL into code (one character a piece), quoted strings and names, and comments.</summary>
        private static IEnumerable<(Piece Kind, string Text)> Pieces(string sql)
        {
            int i = 0;
            while (i < sql.Length)
            {
                int start = i;
                char c = sql[i];
                if (c == '\'')
                {
                    i++;
                    while (i < sql.Length && !(sql[i] == '\'' && (i + 1 >= sql.Length || sql[i + 1] != '\'')))
                    {
                        i += sql[i] == '\'' || sql[i] == '\\' ? 2 : 1;
                    }
                    i = Math.Min(i + 1, sql.Length);
                    yield return (Piece.Quoted, sql[start..i]);
                }
                else if (c == '"' || (c == '$' && i + 1 < sql.Length && sql[i + 1] == '$'))
                {
                    var close = c == '"' ? "\"" : "$$";
                    int end = sql.IndexOf(close, i + close.Length, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + close.Length;
                    yield return (Piece.Quoted, sql[start..i]);
                }
                else if (sql.AsSpan(i).StartsWith("--") || sql.AsSpan(i).StartsWith("//"))
                {
                    int end = sql.IndexOf('\n', i);
                    i = end < 0 ? sql.Length : end;
                    yield return (Piece.Comment, sql[start..i]);
                }
                else if (sql.AsSpan(i).StartsWith("/*"))
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 2;
                    yield return (Piece.Comment, sql[start..i]);
                }
                else
                {
                    i++;
                    yield return (Piece.Code, c.ToString());
                }
            }
        }
    }

    /// <summary>An error as Snowflake reports it: its code, SQL state and message.</summary>
    public class SnowflakeError : Exception
    {
        public int Code { get; }
        public string SqlState { get; }

        public SnowflakeError(int code, string sqlState, string message) : base(message)
        {
            Code = code;
            SqlState = sqlState;
        }
    }
}
