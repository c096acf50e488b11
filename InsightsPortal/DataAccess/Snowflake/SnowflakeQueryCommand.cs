/*
 * Snowflake query command and its factory: parameters become SnowflakeDbParameter objects, and
 * reading QueryText appends their values as a trailing SQL comment.
 */
using System.Data;
using System.Linq;
using Snowflake.Data.Client;

namespace InsightsPortal.DataAccess.Snowflake
{
    /// <summary>
    /// Class represents Snowflake query command
    /// </summary>
    public class SnowflakeQueryCommand : QueryCommand
    {
        public override string QueryText
        {
            get => base.QueryText +
                " /* Query parameters: " +
                string.Join(',', Parameters.Select(p => p.Value?.ToString()?.Replace("*/", "* /")).ToList()) +
                " */";
            set => base.QueryText = value;
        }

        public SnowflakeQueryCommand(QueryCommandType queryCommandType, string queryText = null) : base(queryCommandType, queryText)
        {
        }

        public override void AddParameter(DbType dbType, object value, string parameterName = null, bool isNullable = false)
        {
            // An unnamed parameter is named after its 1-based position when it is added, so the
            // first is "1" and the second is "2".
            Parameters.Add(new SnowflakeDbParameter()
            {
                ParameterName = (parameterName == null) ? (Parameters.Count + 1).ToString() : parameterName,
                IsNullable = isNullable,
                DbType = dbType,
                Value = value,
            });
        }
    }

    /// <summary>
    /// Factory class of the Snowflake query command
    /// </summary>
    public class SnowflakeQueryCommandFactory : IQueryCommandFactory
    {
        public QueryCommand CreateQueryCommand(QueryCommandType queryCommandType, string queryText = null) => new SnowflakeQueryCommand(queryCommandType, queryText);
    }
}
