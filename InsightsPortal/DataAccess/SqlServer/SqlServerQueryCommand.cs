/*
 * SQL Server query command and its factory; parameters are stored as SqlParameter objects so the
 * base accessor can attach them directly to the SqlCommand it creates.
 */
using System.Data;
using Microsoft.Data.SqlClient;

namespace InsightsPortal.DataAccess.SqlServer
{
    /// <summary>
    /// Class represents SQL Server query command
    /// </summary>
    public class SqlServerQueryCommand : QueryCommand
    {
        public SqlServerQueryCommand(QueryCommandType queryCommandType, string queryText = null) : base(queryCommandType, queryText)
        {
        }

        public override void AddParameter(DbType dbType, object value, string parameterName = null, bool isNullable = false)
        {
            // An unnamed parameter is named after its 1-based position when it is added, so the
            // first is "1" and the second is "2".
            Parameters.Add(new SqlParameter()
            {
                ParameterName = parameterName ?? (Parameters.Count + 1).ToString(),
                IsNullable = isNullable,
                DbType = dbType,
                Value = value,
            });
        }
    }

    /// <summary>
    /// Factory class of the SQL Server query command
    /// </summary>
    public class SqlServerQueryCommandFactory : IQueryCommandFactory
    {
        /// <summary>
        /// Each call returns a new command with an empty parameter list.
        /// </summary>
        public QueryCommand CreateQueryCommand(QueryCommandType queryCommandType, string queryText = null)
            => new SqlServerQueryCommand(queryCommandType, queryText);
    }
}
