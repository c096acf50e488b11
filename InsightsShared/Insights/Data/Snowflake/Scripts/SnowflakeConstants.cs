/*
 * Shared Snowflake names; BackupSchemaName fills the BACKUP_SCHEMA placeholder in the backup and
 * restore scripts.
 */
namespace Insights.Data.Snowflake.Scripts
{
    public static class SnowflakeConstants
    {
        public const string BackupSchemaName = "BACKUP";
        public const string ProcessMetadataTableName = "PROCESSMETADATA";
        public const string QueueMetadataTableName = "QUEUEMETADATA";
    }
}
