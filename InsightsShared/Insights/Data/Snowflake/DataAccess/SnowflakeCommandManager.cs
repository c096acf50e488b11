/*
 * Runs SQL text against Snowflake over connections taken from an IDbConnectionProvider, and opens
 * a new connection for every public call. ReadCommandAsync returns a data reader, and the caller
 * must read and close it. RunCommand and RunCommands execute statements and write the first column
 * of each result row to the log. Any failure is logged with the failing command text and then
 * thrown again.
 */
using Microsoft.Extensions.Logging;
using Snowflake.Data.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
namespace Insights.Data.Snowflake.DataAccess
{
    public class SnowflakeCommandManager
    {
        private readonly ILogger<SnowflakeCommandManager> log;
        private readonly IDbConnectionProvider connectionProvider;
        public SnowflakeCommandManager(IDbConnectionProvider connectionProvider, ILogger<SnowflakeCommandManager> log)
        {
            this.connectionProvider = connectionProvider;
            this.log = log;
        }

        /// <summary>
        /// Opens the connection synchronously, then runs the query asynchronously. The command is
        /// cast to DbCommand because IDbCommand has no async execute, so the provider's command
        /// type must derive from DbCommand.
        /// </summary>
        public async Task<IDataReader> ReadCommandAsync(string queryText)
        {
            using IDbConnection conn = connectionProvider.NewConnection();
            conn.Open();
            IDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = queryText;
            try
            {
                return await ((DbCommand)cmd).ExecuteReaderAsync();
            }
            catch (Exception e)
            {
                log.LogError(e, "Failed while running command " + queryText);
                throw e;
            }
        }

        /// <summary>
        /// Runs the statements in order on one shared connection. The first failing statement
        /// throws, so the remaining ones never run, but the using block still disposes the
        /// connection.
        /// </summary>
        public void RunCommands(IEnumerable<string> sqlCommands)
        {
            using (IDbConnection conn = connectionProvider.NewConnection())
            {
                log.LogInformation("Open Connection");
                conn.Open();
                foreach (string sqlCommand in sqlCommands)
                {
                    RunCommand(conn, sqlCommand);
                }
                conn.Close();
                log.LogInformation("Connection closed");
            }
        }

        public void RunCommand(string sqlCommand)
        {
            using (IDbConnection conn = connectionProvider.NewConnection())
            {
                log.LogInformation("Open Connection");
                conn.Open();
                RunCommand(conn, sqlCommand);
                conn.Close();
                log.LogInformation("Connection closed");
            }
        }

        /// <summary>
        /// Executes every statement through a reader and logs column 0 of each returned row as a
        /// string. A statement whose result has no rows logs only the command text.
        /// </summary>
        private void RunCommand(IDbConnection conn, string commandText)
        {
            try
            {
                log.LogInformation("Running command " + commandText);
                using IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = commandText;
                using IDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    log.LogInformation(reader.GetString(0));
                }
            }
            catch (Exception e)
            {
                log.LogError(e, "Failed while running command " + commandText);
                throw e;
            }
        }
    }
}
