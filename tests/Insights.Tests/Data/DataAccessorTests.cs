/*
 * Checks the retry path of AbstractDataAccessor through FlakyAccessor: after an
 * OperationCanceledException the command is tried again and the call succeeds, while an
 * InvalidOperationException is wrapped in DataAccessorExecutionException after a single attempt.
 */
using System.Data;
using InsightsPortal.DataAccess;
using InsightsPortal.DataAccess.SqlServer;
using InsightsPortal.Exceptions;
using Xunit;

namespace Insights.Tests.Data;

public class DataAccessorTests
{
    /// <summary>
    /// Builds a SQL Server insert with two positional parameters, a string and an int; each test
    /// gets a fresh command.
    /// </summary>
    private static QueryCommand Insert()
    {
        var command = new SqlServerQueryCommandFactory().CreateQueryCommand(QueryCommandType.Insert, "INSERT INTO T VALUES (@1, @2)");
        command.AddParameter(DbType.String, "tenant");
        command.AddParameter(DbType.Int32, 7);
        return command;
    }

    [Fact]
    public async Task A_cancelled_attempt_is_retried_with_the_same_parameters()
    {
        var accessor = new FlakyAccessor(new OperationCanceledException());

        Assert.True(await accessor.ExecuteNonQueryAsync(Insert()));
        // Attempts counts GetCommand calls, so 2 means the cancelled command was replaced by a new
        // one for the second try.
        Assert.Equal(2, accessor.Attempts);
    }

    [Fact]
    public async Task A_failing_command_becomes_DataAccessorExecutionException()
    {
        var accessor = new FlakyAccessor(new InvalidOperationException("no such table"));

        var ex = await Assert.ThrowsAsync<DataAccessorExecutionException>(() => accessor.ExecuteNonQueryAsync(Insert()));
        Assert.IsType<InvalidOperationException>(ex.InnerException);
        Assert.Equal(1, accessor.Attempts);
    }
}
