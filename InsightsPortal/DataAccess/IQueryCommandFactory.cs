/*
 * Names the four kinds of query command and declares a factory that builds a QueryCommand of a
 * given kind, with optional query text.
 */
namespace InsightsPortal.DataAccess
{
    public enum QueryCommandType
    {
        Select,
        Insert,
        Update,
        Delete
    }

    public interface IQueryCommandFactory
    {
        QueryCommand CreateQueryCommand(QueryCommandType queryCommandType, string queryText = null);
    }
}
