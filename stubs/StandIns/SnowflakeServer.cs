// Stand-in for Snowflake: answers the REST calls of the Snowflake.Data driver (login, query, heartbeat,
// session close) and runs the SQL on DuckDB in process (one in-memory DuckDB, one connection per session). At its start
// it makes the database and schemas named in its settings (the portal's, where it runs the schema file, and the
// provisioning's staging schema) and knows the users of its settings. Not part of the product.
using System.Collections.Concurrent;
using System.Globalization;
using System.Numerics;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using DuckDB.NET.Data;

namespace StandIns
{
    public static class SnowflakeServer
    {
        private const string Done = "Statement executed successfully.";

        private class Session
        {
            public DuckDBConnection Connection;
            public string Warehouse;
            public string Role;
        }

        public static void Map(WebApplication app)
        {
            var settings = app.Configuration.GetSection("Snowflake");
            var root = new DuckDBConnection("Data Source=:memory:");
            root.Open();
            var sessions = new ConcurrentDictionary<string, Session>();
            var setup = NewSession(root);
            var database = settings["Database"];
            var schema = $"{database}.{settings["Schema"]}";
            foreach (var sql in new[] { $"CREATE DATABASE IF NOT EXISTS {database}", $"CREATE SCHEMA IF NOT EXISTS {database}.{settings["ProvisioningSchema"] ?? "PUBLIC"}",
                    $"CREATE SCHEMA IF NOT EXISTS {schema}", $"USE SCHEMA {schema}" }
                .Concat(SnowflakeSql.Statements(File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, settings["SchemaFile"]))))
                .Concat(settings["SampleFile"] is string sample ? SnowflakeSql.Statements(File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, sample))) : []))
            {
                Execute(setup, sql, null);
            }
            setup.Connection.Dispose();

            app.MapPost("/session/v1/login-request", async (HttpRequest request) =>
            {
                var data = (await Body(request))?["data"];
                var user = settings.GetSection("Users").GetChildren().FirstOrDefault(u => u.Key.Equals((string)data?["LOGIN_NAME"], StringComparison.OrdinalIgnoreCase));
                if (user == null || user.Value != (string)data?["PASSWORD"])
                {
                    return Failure(new SnowflakeError(390100, "08004", "Incorrect username or password was specified."));
                }
                var session = NewSession(root);
                session.Warehouse = request.Query["warehouse"];
                session.Role = request.Query["roleName"];
                foreach (var use in new[] { ("DATABASE", request.Query["databaseName"]), ("SCHEMA", request.Query["schemaName"]) })
                {
                    if (!string.IsNullOrEmpty(use.Item2))
                    {
                        try { Execute(session, $"USE {use.Item1} {use.Item2}", null); }
                        catch (SnowflakeError) { }
                    }
                }
                var token = Guid.NewGuid().ToString("N");
                // Sessions stay in this map until the driver closes them. The validity times sent
                // below are never checked, so a token never expires here, whereas Snowflake
                // rejects a session token once its validity has run out.
                sessions[token] = session;
                // The parameters list in this answer is always empty, while Snowflake's login
                // answer carries the session's parameters.
                return Success(new JsonObject
                {
                    ["token"] = token,
                    ["masterToken"] = Guid.NewGuid().ToString("N"),
                    ["validityInSeconds"] = 3600,
                    ["masterValidityInSeconds"] = 14400,
                    ["sessionId"] = Math.Abs((long)token.GetHashCode()),
                    ["serverVersion"] = "stand-in",
                    ["parameters"] = new JsonArray(),
                    ["sessionInfo"] = SessionInfo(session),
                });
            });

            app.MapPost("/queries/v1/query-request", async (HttpRequest request) =>
            {
                if (!sessions.TryGetValue(Token(request), out var session))
                {
                    return Failure(new SnowflakeError(390111, "08001", "Session no longer exists. New login required to access the service."));
                }
                var body = await Body(request);
                lock (session)
                {
                    try
                    {
                        var data = Execute(session, (string)body?["sqlText"], body?["bindings"] as JsonObject);
                        foreach (var info in SessionInfo(session))
                        {
                            data["final" + char.ToUpperInvariant(info.Key[0]) + info.Key[1..]] = info.Value?.DeepClone();
                        }
                        return Success(data);
                    }
                    catch (SnowflakeError e)
                    {
                        return Failure(e);
                    }
                }
            });

            app.MapPost("/session/heartbeat", (HttpRequest request) => sessions.ContainsKey(Token(request))
                ? Success(null)
                : Failure(new SnowflakeError(390111, "08001", "Session no longer exists. New login required to access the service.")));

            app.MapPost("/session", (HttpRequest request) =>
            {
                if (request.Query["delete"] == "true" && sessions.TryRemove(Token(request), out var session))
                {
                    session.Connection.Dispose();
                }
                return Success(null);
            });

            // This answers success but stops nothing: a running query keeps going, unlike
            // Snowflake, which cancels it.
            app.MapPost("/queries/v1/abort-request", () => Success(null));
            // Telemetry is acknowledged and then dropped without being read.
            app.MapPost("/telemetry/send", () => Success(null));
        }

        private static Session NewSession(DuckDBConnection root)
        {
            var session = new Session { Connection = root.Duplicate() };
            session.Connection.Open();
            foreach (var macro in SnowflakeSql.Macros)
            {
                session.Connection.Run(macro);
            }
            return session;
        }

        /// <summary>Runs one request's SQL and gives the "data" of the answer: a result set, rows affected, or a status line.</summary>
        private static JsonObject Execute(Session session, string sqlText, JsonObject bindings)
        {
            var sql = SnowflakeSql.Translate(sqlText ?? "", bindings);
            var verb = Regex.Match(sqlText ?? "", @"^(\s|/\*.*?\*/|--[^\n]*\n)*\(*\s*(\w+)", RegexOptions.Singleline).Groups[2].Value.ToUpperInvariant();
            var data = new JsonObject
            {
                ["parameters"] = new JsonArray(),
                ["queryId"] = Guid.NewGuid().ToString(),
                ["queryResultFormat"] = "json",
            };
            try
            {
                using var command = session.Connection.CreateCommand();
                command.CommandText = sql;
                // Only statements that start with one of these words give a result set. Any other
                // statement, such as CALL, gives a one-row status or count, whereas Snowflake
                // returns whatever rows that statement yields.
                if (sql != null && verb is "SELECT" or "WITH" or "SHOW" or "DESCRIBE" or "DESC" or "VALUES" or "EXPLAIN")
                {
                    using var reader = command.ExecuteReader();
                    return Rows(data, 0x1000, reader);
                }
                var (typeId, column) = verb switch
                {
                    "INSERT" => (0x3100, "number of rows inserted"),
                    "UPDATE" => (0x3200, "number of rows updated"),
                    "DELETE" => (0x3300, "number of rows deleted"),
                    "MERGE" => (0x3400, "number of rows merged"),
                    "USE" => (0x4300, "status"),
                    _ => (0x6000, "status"),
                };
                var count = sql == null ? 0 : command.ExecuteNonQuery();
                return column == "status"
                    ? Table(data, typeId, column, "text", Done)
                    : Table(data, typeId, column, "fixed", count.ToString(CultureInfo.InvariantCulture));
            }
            catch (DuckDBException e)
            {
                // Every DuckDB error other than a parser error is reported with the same code and
                // SQL state, while Snowflake gives different codes for different failures.
                throw e.Message.StartsWith("Parser Error")
                    ? new SnowflakeError(1003, "42000", "SQL compilation error: " + e.Message)
                    : new SnowflakeError(2003, "42S02", "SQL compilation error: " + e.Message);
            }
        }

        private static JsonObject Table(JsonObject data, int typeId, string column, string type, string value)
        {
            data["statementTypeId"] = typeId;
            data["rowtype"] = new JsonArray(RowType(column, type));
            data["rowset"] = new JsonArray(new JsonArray(value));
            data["total"] = 1;
            data["returned"] = 1;
            return data;
        }

        /// <summary>A result set in Snowflake's JSON form: names in upper case as Snowflake gives unquoted names, values as text.</summary>
        private static JsonObject Rows(JsonObject data, int typeId, DuckDBDataReader reader)
        {
            var types = new string[reader.FieldCount];
            var rowType = new JsonArray();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var type = reader.GetFieldType(i);
                types[i] = type == typeof(long) || type == typeof(int) || type == typeof(short) || type == typeof(sbyte) || type == typeof(byte)
                        || type == typeof(ulong) || type == typeof(uint) || type == typeof(ushort) || type == typeof(BigInteger) ? "fixed"
                    : type == typeof(decimal) ? "fixed9"
                    : type == typeof(double) || type == typeof(float) ? "real"
                    : type == typeof(bool) ? "boolean"
                    : type == typeof(DateTime) ? "timestamp_ntz"
                    : type == typeof(DateOnly) ? "date"
                    : "text";
                rowType.Add(RowType(reader.GetName(i).ToUpperInvariant(), types[i]));
            }
            var rowSet = new JsonArray();
            while (reader.Read())
            {
                var row = new JsonArray();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row.Add(reader.IsDBNull(i) ? null : Text(reader.GetValue(i), types[i]));
                }
                rowSet.Add(row);
            }
            data["statementTypeId"] = typeId;
            data["rowtype"] = rowType;
            data["rowset"] = rowSet;
            data["total"] = rowSet.Count;
            data["returned"] = rowSet.Count;
            return data;
        }

        private static JsonObject RowType(string name, string type) => new()
        {
            ["name"] = name,
            ["type"] = type == "fixed9" ? "fixed" : type,
            ["scale"] = type == "fixed9" ? 9 : type == "timestamp_ntz" ? 9 : 0,
            ["precision"] = type.StartsWith("fixed") ? 38 : 0,
            ["length"] = type == "text" ? 16777216 : 0,
            ["byteLength"] = type == "text" ? 16777216 : 0,
            ["nullable"] = true,
        };

        /// <summary>A value as Snowflake's JSON results give it: numbers as text, times as seconds (or days) since 1970.</summary>
        private static string Text(object value, string type) => type switch
        {
            "boolean" => (bool)value ? "1" : "0",
            "timestamp_ntz" => (((DateTime)value).Ticks - DateTime.UnixEpoch.Ticks) is var ticks
                ? (ticks / 10_000_000).ToString(CultureInfo.InvariantCulture) + "." + (ticks % 10_000_000 * 100).ToString("D9", CultureInfo.InvariantCulture)
                : null,
            "date" => ((DateOnly)value).DayNumber - DateOnly.FromDateTime(DateTime.UnixEpoch).DayNumber is var days ? days.ToString(CultureInfo.InvariantCulture) : null,
            "real" => Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture),
            _ => Convert.ToString(value, CultureInfo.InvariantCulture),
        };

        private static JsonObject SessionInfo(Session session)
        {
            var current = session.Connection.Query1("SELECT current_database() || '.' || current_schema()")?.ToString().Split('.');
            return new JsonObject
            {
                ["databaseName"] = current?[0],
                ["schemaName"] = current?[1],
                ["warehouseName"] = session.Warehouse,
                ["roleName"] = session.Role,
            };
        }

        private static string Token(HttpRequest request)
            => Regex.Match(request.Headers.Authorization.ToString(), "Token=\"([^\"]*)\"").Groups[1].Value;

        private static async Task<JsonNode> Body(HttpRequest request)
        {
            var stream = request.Headers.ContentEncoding.ToString().Contains("gzip")
                ? new System.IO.Compression.GZipStream(request.Body, System.IO.Compression.CompressionMode.Decompress)
                : request.Body;
            return await JsonNode.ParseAsync(stream);
        }

        private static IResult Success(JsonNode data)
            => Results.Json(new JsonObject { ["data"] = data, ["code"] = null, ["message"] = null, ["success"] = true });

        private static IResult Failure(SnowflakeError error)
            => Results.Json(new JsonObject
            {
                ["data"] = new JsonObject { ["sqlState"] = error.SqlState, ["queryId"] = Guid.NewGuid().ToString() },
                ["code"] = error.Code.ToString(CultureInfo.InvariantCulture),
                ["message"] = error.Message,
                ["success"] = false,
            });

        private static void Run(this DuckDBConnection connection, string sql)
        {
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
        }

        private static object Query1(this DuckDBConnection connection, string sql)
        {
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteScalar();
        }
    }
}
