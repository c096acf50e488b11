/*
 * Runs SQL commands against a database chosen by derived classes, retries failures that look
 * transient, and reports timing and errors through telemetry. ExecuteQueryAsync and
 * ExecuteNonQueryAsync each create a new connection through CreateDbConnection and open it. They
 * then hand it to ExecuteWithRetryAsync and close it in a finally block. ExecuteWithRetryAsync
 * builds a new command through GetCommand on every attempt, tags the SQL text and attaches the
 * caller's parameters. It runs the command with a 30-second cancellation token under a Polly
 * exponential backoff policy. Select results come back as a JSON string, writes come back as a
 * flag, and failures are wrapped in DataAccessorExecutionException labelled by GetSchema.
 */
using Common.Telemetry;
using InsightsPortal.Exceptions;
using Microsoft.ApplicationInsights.DataContracts;
using Newtonsoft.Json;
using System.Data;
using System.Data.Common;
using Polly;

namespace InsightsPortal.DataAccess;

public abstract class AbstractDataAccessor : IDataAccessor
{
    /// <summary>
    /// AppendQueryTag adds this as a trailing SQL block comment to every statement sent through
    /// this class.
    /// </summary>
    private const string QUERY_TAG = @"SUBMITTED BY INSIGHTS PORTAL.";
    private const int    MAX_RETRY = 5;
    private const int    RETRY_INIT_DELAY_IN_MS = 1000;
    private const int    QUERY_TIMEOUT_IN_SECONDS = 30;

    /// <summary>
    /// Each derived constructor must set this before any execute call, because every trace and
    /// exception goes through it.
    /// </summary>
    protected IInsightsTelemetryClient _telemetryClient;
    protected string                   _connectionString;

    /// <summary>
    /// Chooses which DbCommand execute method ExecuteWithRetryAsync calls; any value other than
    /// these two falls through to ExecuteScalarAsync.
    /// </summary>
    protected enum ExecutionType
    {
        Reader,
        NonQuery
    }

    protected abstract string      GetSchema();
    /// <summary>
    /// Called once per attempt, so a retry always runs on a fresh command from the same open
    /// connection.
    /// </summary>
    protected abstract DbCommand   GetCommand(IDbConnection connection);
    /// <summary>
    /// Called once per public execute call; the connection is opened there, closed in the finally
    /// block and disposed by the using.
    /// </summary>
    protected abstract IDbConnection CreateDbConnection();

    /// <summary>
    /// The connection must already be open, and this method neither opens nor closes it. It returns
    /// the boxed result of the chosen call: a DbDataReader for Reader, or the affected row count as
    /// an int for NonQuery.
    /// </summary>
    protected async Task<object> ExecuteWithRetryAsync(IDbConnection conn, ExecutionType executionType, string queryText, List<IDbDataParameter> parameters = null)
    {
        // Only DbExceptions with ErrorCode 502 and cancellations are retried, and cancellations
        // include the 30-second timeout below. Polly numbers retries from 1, so the five waits are
        // 2, 4, 8, 16 and 32 seconds, for at most six attempts. Other exceptions go straight to
        // the catch block.
        var retryPolicy = Polly.Policy.Handle<DbException>(e => e.ErrorCode == 502)
            .Or<OperationCanceledException>()
            .WaitAndRetryAsync(MAX_RETRY, (retryAttempt) => TimeSpan.FromMilliseconds(RETRY_INIT_DELAY_IN_MS) * Math.Pow(2, retryAttempt),
                (exception, delay, retryCount, context) =>
                {
                    _telemetryClient.TrackTrace($"Failed to execute with messsage: {exception.Message} , next retry {retryCount} after {delay}", SeverityLevel.Warning);
                }
            );

        try
        {
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            DbCommand command = null;
            var result = await retryPolicy.ExecuteAsync<object>(async () =>
            {
                // On the first attempt command is null and nothing is cleared; on a retry this
                // detaches the shared parameter objects from the failed command before AddRange
                // attaches them to the new one.
                command?.Parameters.Clear(); // a parameter belongs to one command at a time
                command = this.GetCommand(conn);
                command.CommandText = AppendQueryTag(queryText);

                if (parameters != null)
                {
                    command.Parameters.AddRange(parameters.ToArray());
                }

                // A new token per attempt gives each try its own 30-second window; when it fires
                // the execute call throws OperationCanceledException, which the policy retries.
                var tokenSource = new CancellationTokenSource();
                tokenSource.CancelAfter(QUERY_TIMEOUT_IN_SECONDS * 1000);

                switch (executionType)
                {
                    case ExecutionType.Reader:
                        return await command.ExecuteReaderAsync(tokenSource.Token);
                    case ExecutionType.NonQuery:
                        return await command.ExecuteNonQueryAsync(tokenSource.Token);
                    default:
                        return await command.ExecuteScalarAsync(tokenSource.Token);
                }
            });

            // The elapsed time covers every attempt and every backoff wait, not only the last
            // query.
            stopwatch.Stop();
            _telemetryClient.TrackTrace($"[{this.GetSchema()}] Query executed, running time: {stopwatch.ElapsedMilliseconds}", SeverityLevel.Information);

            return result;
        }
        catch (Exception ex)
        {
            _telemetryClient.TrackException(ex);
            // A 502 DbException reaching this point means the policy ran out of retries, so it is
            // reported without the inner exception. Everything else, including a final
            // cancellation, is wrapped together with the query text.
            if (ex is DbException e && e.ErrorCode == 502)
            {
                throw new DataAccessorExecutionException($"[{this.GetSchema()}] Reached maximum number of retry.");
            }
            else
            {
                throw new DataAccessorExecutionException($"[{this.GetSchema()}] Query '{queryText}' execution throws an Exception: ", ex);
            }
        }
    }

    /// <summary>
    /// Only Insert, Update and Delete are executed; any other query type is logged and skipped
    /// without running anything. It returns true whenever it returns, since every failure is
    /// rethrown.
    /// </summary>
    public async Task<bool> ExecuteNonQueryAsync(QueryCommand queryCommand)
    {
        using IDbConnection conn = this.CreateDbConnection();
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            bool isSuccess = false;
            try
            {
                if (queryCommand.QueryType == QueryCommandType.Insert ||
                    queryCommand.QueryType == QueryCommandType.Update ||
                    queryCommand.QueryType == QueryCommandType.Delete)
                {
                    // The count arrives boxed as object, hence the cast to int.
                    var rowUpdatedCount = (int)await ExecuteWithRetryAsync(conn, ExecutionType.NonQuery, queryCommand.QueryText, queryCommand.Parameters);
                    if (rowUpdatedCount == 0)
                    {
                        _telemetryClient.TrackTrace($"[{this.GetSchema()}] ExecuteNonQueryAsync succeed but no rows were affected.", SeverityLevel.Information);
                    }
                }
                else
                {
                    _telemetryClient.TrackTrace($"[{this.GetSchema()}] Query type is not Insert or Update.", SeverityLevel.Information);
                }

                isSuccess = true;
            }
            catch (Exception ex)
            {
                _telemetryClient.TrackException(ex);
                throw;
            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            return isSuccess;
        }
    }

    /// <summary>
    /// Returns the rows of a Select as JSON. It returns null when the query type is not Select, in
    /// which case no connection is created, and also when the reader is null.
    /// </summary>
    public async Task<string> ExecuteQueryAsync(QueryCommand queryCommand)
    {
        if (queryCommand.QueryType != QueryCommandType.Select)
        {
            _telemetryClient.TrackTrace($"[{this.GetSchema()}] Query type is not Select.", SeverityLevel.Information);
            return null;
        }

        using IDbConnection conn = this.CreateDbConnection();
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            string result = "";
            try
            {
                var dataReader = (DbDataReader)await ExecuteWithRetryAsync(conn, ExecutionType.Reader, queryCommand.QueryText, queryCommand.Parameters);
                if (dataReader == null)
                {
                    _telemetryClient.TrackTrace($"The returned data reader object is null", SeverityLevel.Error);
                    result = null;
                }
                else
                {
                    // Serialization must finish here, before the finally block closes the
                    // connection the reader depends on.
                    result = SerializeQueryResults(dataReader);
                }
            }
            catch (Exception ex)
            {
                _telemetryClient.TrackException(ex);
                throw;
            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            return result;
        }
    }


    /// <summary>
    /// DataTable.Load consumes every remaining row, and Newtonsoft writes the table as an array of
    /// objects keyed by column name; a result with no rows gives "[]".
    /// </summary>
    private static string SerializeQueryResults(IDataReader dataReader)
    {
        // Serialize datareader to Json format to be returned to caller
        DataTable dataTable = new DataTable();
        dataTable.Load(dataReader);
        return JsonConvert.SerializeObject(dataTable);
    }

    private static string AppendQueryTag(string queryText)
    {
        return $"{queryText} /*{QUERY_TAG}*/";
    }
}
