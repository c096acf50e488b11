#nullable enable
namespace InsightsPortal.DataAccess
{
    public enum SchemaType
    {
        Snowflake,
        SqlServer
    }

    // Class that represents a specific query and its base properties.
    public interface IInsightsQuery
    {
        /// <summary>
        /// These members supply the dialect-specific parts of query text for either SchemaType.
        /// </summary>
        SchemaType GetDatabaseType();
        string GetSchema();
        string FormatArgument(int argumentIndex);
        string GetUtcDateFunction();
    }
}
#nullable disable
