/*
 * Holds the SQL text, query type and parameter list that a data accessor executes. Each database
 * has its own subclass, whose AddParameter creates that provider's parameter type. Parameters
 * starts as an empty list rather than null.
 */
using System.Data;

namespace InsightsPortal.DataAccess;

/// <summary>
/// Class that abstarct different query command
/// </summary>
public abstract class QueryCommand
{
    public QueryCommandType QueryType { get; }
    public virtual string QueryText { get; set; }
    public List<IDbDataParameter> Parameters { get; set; }

    protected QueryCommand(QueryCommandType queryCommandType, string queryText = null)
    {
        QueryText = queryText;
        QueryType = queryCommandType;
        Parameters = new List<IDbDataParameter>();
    }

    public abstract void AddParameter(DbType dbType, object value, string parameterName = null, bool isNullable = false);
}
