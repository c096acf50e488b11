/*
 * Replaces three stored procedures in the read schema. Each one copies rows in Id order, one batch
 * per call, from dbo tables into read tables: queue items with their events, jobs with their
 * events, and robot logs. Up makes sure the schema exists, then for each procedure drops any
 * existing procedure of that name and creates the new one, each statement in its own SQL batch.
 * Each procedure starts from the highest Id already in its read table, so repeated calls move
 * forward batch by batch and report row counts through OUTPUT parameters. Down does nothing.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace InsightsPortal.Migrations
{
    public partial class Remove_Dedup_SP : Migration
    {
        /// <summary>
        /// Runs the steps in a fixed order. The read schema comes first because every procedure is
        /// created inside it, and each procedure is dropped if present and then recreated straight
        /// away. All of it goes through MigrationBuilder.Sql as raw T-SQL, so none of it is checked
        /// against the model in BuildTargetModel. The tables these procedures use, such as
        /// QueueItemEvents, JobEvents, RobotLogs and Tenants, only have to exist when a procedure
        /// runs, not when it is created, because SQL Server resolves table names in a procedure
        /// body at execution.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Creates the read schema when the database lacks it and does nothing when it is
            // already there. The CREATE PROCEDURE statements below all name [read], so without
            // this step they would fail on a fresh database.
            migrationBuilder.EnsureSchema("read");

            // OBJECT_ID with type 'P' returns NULL when no procedure of that name exists, so the
            // drop runs only when there is one, and Up succeeds on a database with or without it.
            // The drop sits in its own Sql call because SQL Server requires CREATE PROCEDURE to be
            // the first statement in its batch.
            migrationBuilder.Sql(
            @"
            IF OBJECT_ID('[read].[MigrateQueueItems]', 'P') IS NOT NULL
            DROP PROCEDURE [read].[MigrateQueueItems];
            ");

            // Copies one batch of queue item events and the items they finish. The window covers
            // Ids above the largest in [read].[QueueItemEvents] (-1 when empty) up to the largest
            // in [dbo], taking the first @BatchSize rows by Id. With a read max of 500, a dbo max
            // of 900 and a batch of 100, Ids 501 to 600 are taken. An item is copied only if the
            // window holds an event for it with status 2, 3, 4 or 6 (Failed, Successful, Abandoned
            // or Deleted per the CASE below). Events are copied last, which moves the window
            // forward for the next call.
            migrationBuilder.Sql(
            @"
            CREATE PROCEDURE [read].[MigrateQueueItems]
                @BatchSize int = 100000,
                @ingested_q_items int OUTPUT,
                @ingested_q_item_events int OUTPUT   
            
            AS
            BEGIN
               
            DECLARE @MaxReadQIE BIGINT;
            DECLARE @MaxDboQIE BIGINT;
            SELECT @MaxReadQIE=COALESCE(MAX([Id]), -1) FROM [read].[QueueItemEvents];
            SELECT @MaxDboQIE=COALESCE(MAX([Id]), -1) FROM [dbo].[QueueItemEvents];
            DECLARE @InsAt DATETIME;
			SELECT @InsAt=GETUTCDATE();
                
            /*********************************************************
            Copy data from [dbo] to [read]
            *********************************************************/
            
            -- background job inserts jobs and job events in one transaction
            -- so there is not need to check if job was update before terminal state event is processed
            WITH 
            QI_EVENT_CANDIDATES AS (
                SELECT TOP (@BatchSize) *
                FROM [dbo].[QueueItemEvents]
                WHERE [Id] > @MaxReadQIE AND [Id] <= @MaxDboQIE
                ORDER BY [Id]
            ),
            TERMINAL_QI_EVENT AS (
                SELECT 
                    QueueItemId, TenantId,
                    MAX([Id]) AS [LastId],
                    MAX(ProcessingStatus) AS ProcessingStatus
                FROM QI_EVENT_CANDIDATES 
                WHERE ProcessingStatus IN (2,3,4,6)
                GROUP BY QueueItemId, TenantId
            ),
            UNIQUE_QUEUE_ITEMS AS (
                SELECT
					q.[Id],
					q.TenantId,
					lower( COALESCE(q.TenantKey, t.[Key]) ) AS TenantKey,
					qe.[LastId] AS LastQueueItemEventId,
					CASE 
						WHEN q.Priority=0
						THEN 'High'
						WHEN q.Priority=1
						THEN 'Normal'
						WHEN q.Priority=2
						THEN 'Low'
						ELSE 'Unknown' 
					END AS [Priority],
					q.QueueName,
					CASE 
					WHEN qe.ProcessingStatus=0
					THEN 'New'
					WHEN qe.ProcessingStatus=1
					THEN 'InProgress'
					WHEN qe.ProcessingStatus=2
					THEN 'Failed'
					WHEN qe.ProcessingStatus=3
					THEN 'Successful'
					WHEN qe.ProcessingStatus=4
					THEN 'Abandoned'
					WHEN qe.ProcessingStatus=5
					THEN 'Retried'
					WHEN qe.ProcessingStatus=6
					THEN 'Deleted'
					ELSE 'Unknown'
					END AS ProcessingStatus,
					CASE 
					WHEN q.ReviewStatus=0
					THEN 'None'
					WHEN q.ReviewStatus=1
					THEN 'InReview'
					WHEN q.ReviewStatus=2
					THEN 'Verified'
					WHEN q.ReviewStatus=3
					THEN 'Retried'
					ELSE 'Unknown'
					END AS ReviewStatus,
					q.RobotName,
					CASE 
					WHEN q.RobotType=0
					THEN 'NonProduction'
					WHEN q.RobotType=1
					THEN 'Attended'
					WHEN q.RobotType=2
					THEN 'Unattended'
					WHEN q.RobotType=3
					THEN 'Studio'
					WHEN q.RobotType=4
					THEN 'StudioX'
					WHEN q.RobotType=5
					THEN 'Headless'
					WHEN q.RobotType=6
					THEN 'StudioPro'
					WHEN q.RobotType=7
					THEN 'TestAutomation'
					ELSE 'Other'
					END AS RobotType,
					GETUTCDATE() AS SnapshotTime,
					q.CreationTime,
					q.StartProcessing,
					q.EndProcessing,
					datediff(second, q.StartProcessing, q.EndProcessing) AS TransactionDurationInSeconds,
					q.CreatorJobId,
					q.ExecutorJobId,
					q.SecondsInPreviousAttempts,
					q.AncestorId,
					q.RetryNumber,
					q.DeferDate,
					q.DueDate,
					SUBSTRING ( q.Progress, 0, 4000 ) AS Progress,
					SUBSTRING ( q.SpecificData, 0, 4000 ) AS SpecificData,
					SUBSTRING ( q.AnalyticsData, 0, 4000 ) AS AnalyticsData,
					SUBSTRING ( q.[Output], 0, 4000 ) AS [Output],
					CASE 
					WHEN q.ProcessingExceptionType=0 THEN 'ApplicationException'
					WHEN q.ProcessingExceptionType=1 THEN 'BusinessException'
					ELSE 'None'
					END AS ProcessingExceptionType,
					SUBSTRING ( q.ProcessingExceptionReason, 0, 4000 ) AS ProcessingExceptionReason,
					q.Reference,
					q.ReviewerUserName,
					q.OrgUnitCode,
					q.OrgUnitName,
					q.OrgUnitFullyQualifiedName AS Folder,
					q.OrganizationUnitId,
					ABS(CAST(HASHBYTES('SHA2_256', CONCAT(QueueName, OrganizationUnitId)) as BIGINT)) AS QueueId,
					@InsAt as  InsertedAt,
					q.TenantId AS hashkey,
					ISJSON(AnalyticsData) AS IsValidJsonAnalyticsData,
					ISJSON(SpecificData) AS IsValidJsonSpecificData,
					ISJSON(Output) AS IsValidJsonOutput,
					ROW_NUMBER() OVER (PARTITION BY q.Id ORDER BY q.LastQueueItemEventId DESC) as row_num
				FROM dbo.QueueItems q
				INNER JOIN TERMINAL_QI_EVENT qe ON qe.QueueItemId = q.Id
				LEFT JOIN [dbo].[Tenants] t ON t.Id = q.[TenantId]
            )
            INSERT INTO [read].[QueueItems]
            (
                [Id],
                [TenantId],
                [TenantKey],
                [LastQueueItemEventId],
                [Priority],
                [QueueName],
                [ProcessingStatus],
                [ReviewStatus],
                [RobotName],
                [RobotType],
                [SnapshotTime],
                [CreationTime],
                [StartProcessing],
                [EndProcessing],
                [TransactionDurationInSeconds],
                [CreatorJobId],
                [ExecutorJobId],
                [SecondsInPreviousAttempts],
                [AncestorId],
                [RetryNumber],
                [DeferDate],
                [DueDate],
                [Progress],
                [SpecificData],
                [AnalyticsData],
                [Output],
                [ProcessingExceptionType],
                [ProcessingExceptionReason],
                [Reference],
                [ReviewerUserName],
                [OrgUnitCode],
                [OrgUnitName],
                [Folder],
                [OrganizationUnitId],
                [QueueId],
                [InsertedAt],
                [hashkey],
                [IsValidJsonAnalyticsData],
                [IsValidJsonSpecificData],
                [IsValidJsonOutput]
            )
            SELECT
                [Id],
                [TenantId],
                [TenantKey],
                [LastQueueItemEventId],
                [Priority],
                [QueueName],
                [ProcessingStatus],
                [ReviewStatus],
                [RobotName],
                [RobotType],
                [SnapshotTime],
                [CreationTime],
                [StartProcessing],
                [EndProcessing],
                [TransactionDurationInSeconds],
                [CreatorJobId],
                [ExecutorJobId],
                [SecondsInPreviousAttempts],
                [AncestorId],
                [RetryNumber],
                [DeferDate],
                [DueDate],
                [Progress],
                [SpecificData],
                [AnalyticsData],
                [Output],
                [ProcessingExceptionType],
                [ProcessingExceptionReason],
                [Reference],
                [ReviewerUserName],
                [OrgUnitCode],
                [OrgUnitName],
                [Folder],
                [OrganizationUnitId],
                [QueueId],
                [InsertedAt],
                [hashkey],
                [IsValidJsonAnalyticsData],
                [IsValidJsonSpecificData],
                [IsValidJsonOutput]
            FROM UNIQUE_QUEUE_ITEMS 
            WHERE row_num = 1;
            SET @ingested_q_items = @@ROWCOUNT;
        
            WITH cte AS (
                SELECT TOP (@BatchSize) *
                FROM [dbo].[QueueItemEvents] 
                WHERE [Id] > @MaxReadQIE AND [Id] <= @MaxDboQIE
                ORDER BY [Id]
            )
            INSERT INTO [read].[QueueItemEvents]
            SELECT
                qe.Id,
                qe.TenantId,
                lower( COALESCE(qe.TenantKey, t.[Key]) ) AS TenantKey,
                qe.QueueItemId,
                qe.[TimeStamp],
                qe.Action,
                qe.UserName,
                qe.ProcessingStatus,
                @InsAt,
                qe.TenantId AS hashkey
            FROM cte qe
            LEFT JOIN [dbo].[Tenants] t ON t.Id = qe.[TenantId];
            SET @ingested_q_item_events = @@ROWCOUNT;

            END;");

            // Drops [read].[MigrateJobs] only when it exists, so the statement succeeds either
            // way. It runs as a separate batch so that the CREATE PROCEDURE which follows is first
            // in its own batch. The new procedure returns its counts through @ingested_jobs and
            // @ingested_job_events, and callers bind those by name.
            migrationBuilder.Sql(
            @"
            IF OBJECT_ID('[read].[MigrateJobs]', 'P') IS NOT NULL
            DROP PROCEDURE [read].[MigrateJobs];
            ");

            // Uses the same Id window as the queue item procedure, based on JobEvents. A job is
            // copied when the window holds an event for it in state 4, 5 or 6 (Faulted, Successful
            // or Stopped per the CASE below). It also needs at least one state-1 (Running) event
            // among all of its [dbo] events. The inner join drops jobs that have no state 1 or 7
            // event, and CountOfStartEvents > 0 then drops jobs that have only state 7. Each
            // grouped column takes its own MAX. A row's Id is the last terminal event Id, and
            // IsLRW is 1 when any state-7 (Suspended) event exists. Events are copied last, over
            // the same window.
            migrationBuilder.Sql(
            @" CREATE PROCEDURE [read].[MigrateJobs]
                     @BatchSize int = 100000,
                     @ingested_job_events int OUTPUT,
                     @ingested_jobs int OUTPUT 
                
                AS
                BEGIN

                DECLARE @MaxReadId BIGINT;
                SELECT @MaxReadId=COALESCE(MAX([Id]), -1) FROM [read].[JobEvents];
				DECLARE @MaxDboId BIGINT;
                SELECT @MaxDboId=COALESCE(MAX([Id]), -1) FROM [dbo].[JobEvents];
				DECLARE @InsAt DATETIME;
				SET @InsAt=CURRENT_TIMESTAMP;

                -- background job inserts jobs and job events in one transaction
                -- so there is not need to check if job was update before terminal state event is processed
                WITH 
                JOB_EVENT_CANDIDATES AS (
                    SELECT TOP (@BatchSize) *
                    FROM [dbo].[JobEvents]
                    -- Id in table [read].Jobs corresponds to JobEventId that was terminal for this job
                    WHERE [Id] > @MaxReadId AND [Id] <= @MaxDboId
                    ORDER BY [Id]
                ),
                TERMINAL_JOB_EVENT AS (
                    SELECT 
                        JobId, TenantId,
                        MAX([Id]) AS LastEventId,
                        MAX(ProcessVersion) AS ProcessVersion,
                        MAX(RobotName) AS RobotName,
                        MAX(RobotType) AS RobotType,
                        MAX(HostMachineName) AS HostMachineName,
                        MAX([TimeStamp]) AS [TimeStamp],
                        MAX([Action]) AS [Action],
                        MAX(JobState) AS JobState,
                        MAX(UserName) AS UserName
                    FROM JOB_EVENT_CANDIDATES
                    WHERE JobState IN (4,5,6)
                    GROUP BY JobId, TenantId
                ),
                TERMINAL_JOB_EVENT_WITH_PROPER_START AS (
                    SELECT 
                        t.JobId, t.TenantId,
                        -- we want to pick exactly one record from t, all records from t are the same after join
                        MAX(t.LastEventId) AS LastEventId, -- terminal event Id
                        MAX(t.ProcessVersion) AS ProcessVersion,
                        MAX(t.RobotName) AS RobotName,
                        MAX(t.RobotType) AS RobotType,
                        MAX(t.HostMachineName) AS HostMachineName,
                        MAX(t.[TimeStamp]) AS [TimeStamp],
                        MAX(t.[Action]) AS [Action],
                        MAX(t.JobState) AS JobState,
                        MAX(t.UserName) AS UserName,
                        -- value > 0 means that at least one start event exist which is the requirement for a valid job
                        SUM(IIF(je.JobState=1, 1, 0)) AS CountOfStartEvents,
                        -- value > 0 mean that at least one suspended event exist which qualifies this job as long running workflow (LRW)
                        SUM(IIF(je.JobState=7, 1, 0)) AS CountOfSuspendedEvents
                    FROM TERMINAL_JOB_EVENT t
                    INNER JOIN [dbo].JobEvents je ON t.JobId = je.JobId
                    WHERE je.JobState IN (1, 7)
                    GROUP BY t.JobId, t.TenantId
                )
                INSERT INTO [read].[Jobs]
                SELECT
                    je.[LastEventId] as [Id]
                    ,j.TenantId
                    ,lower( COALESCE(j.TenantKey, t.[Key]) ) AS TenantKey
                    ,je.ProcessVersion
                    ,je.RobotName
                    ,CASE
                        WHEN je.RobotType=0
                            THEN 'NonProduction'
                        WHEN je.RobotType=1
                            THEN 'Attended'
                        WHEN je.RobotType=2
                            THEN 'Unattended'
                        WHEN je.RobotType=3
                            THEN 'Studio'
                        WHEN je.RobotType=4
                            THEN 'StudioX'
                        WHEN je.RobotType=5
                            THEN 'Headless'
                        WHEN je.RobotType=6
                            THEN 'StudioPro'
                        WHEN je.RobotType=7
                            THEN 'TestAutomation'
                        ELSE 'Other'
                        END AS RobotType
                    ,je.HostMachineName
                    ,je.[TimeStamp]
                    ,CASE
                        WHEN je.[Action]=1
                            THEN 'Create'
                        WHEN je.[Action]=2
                            THEN 'Edit'
                        WHEN je.[Action]=3
                            THEN 'Delete'
                        WHEN je.[Action]=4
                            THEN 'Status'
                        ELSE 'Other'
                        END AS JobAction
                    ,CASE
                        WHEN je.JobState=0
                            THEN 'Pending'
                        WHEN je.JobState=1
                            THEN 'Running'
                        WHEN je.JobState=2
                            THEN 'Stopping'
                        WHEN je.JobState=3
                            THEN 'Terminating'
                        WHEN je.JobState=4
                            THEN 'Faulted'
                        WHEN je.JobState=5
                            THEN 'Successful'
                        WHEN je.JobState=6
                            THEN 'Stopped'
                        WHEN je.JobState=7
                            THEN 'Suspended'
                        WHEN je.JobState=8
                            THEN 'Resumed'
                        ELSE 'Other'
                    END AS JobState
                    ,je.JobState AS JobStateVal
                    ,je.UserName
                    ,j.CreationTime
                    ,j.[StartTime]
                    ,j.[EndTime]
                    ,j.JobKey
                    ,CASE
                        WHEN j.JobSource=0
                            THEN 'Manual'
                        WHEN j.JobSource=1
                            THEN 'Schedule'
                        ELSE 'Other'
                        END AS JobSource
                    ,j.EnvName
                    ,j.OrgUnitCode
                    ,j.OrgUnitName
                    ,j.OrgUnitFullyQualifiedName AS Folder
                    ,SUBSTRING ( j.ProcessName, 0, 4000 ) AS ProcessName
                    ,SUBSTRING ( COALESCE(j.DisplayName, 'UNDEFINED'), 0, 4000 ) AS DisplayName
                    ,j.OrganizationUnitId
                    ,ABS(CAST(HASHBYTES('SHA2_256', CONCAT(j.ProcessName, j.OrganizationUnitId)) as BIGINT)) AS ProcessId
                    ,datediff(second, j.[StartTime], j.[EndTime]) AS RuntimeInSeconds
                    ,@InsAt
                    ,j.[Id] as [JobId]
                    ,j.TenantId AS hashkey
                    ,IIF(je.CountOfSuspendedEvents > 0, 1, 0) AS IsLRW
                FROM [dbo].Jobs j
                INNER JOIN TERMINAL_JOB_EVENT_WITH_PROPER_START je ON je.JobId = j.Id 
                LEFT JOIN [dbo].[Tenants] t ON t.Id = j.[TenantId]
                WHERE je.CountOfStartEvents > 0;
                SET @ingested_jobs = @@ROWCOUNT;

                INSERT INTO [read].[JobEvents]
                SELECT TOP (@BatchSize)
                    je.Id,
                    je.TenantId,
                    lower( COALESCE(je.TenantKey, t.[Key]) ) AS TenantKey,
                    je.ProcessVersion,
                    je.RobotName,
                    je.RobotType,
                    SUBSTRING(je.HostMachineName, 0, 255) AS HostMachineName,
                    je.JobId,
                    je.[TimeStamp],
                    je.[Action],
                    je.JobState,
                    je.UserName,
                    je.RuntimeType,
                    @InsAt,
                    je.TenantId AS hashkey
                FROM [dbo].[JobEvents] je
                LEFT JOIN [dbo].[Tenants] t ON t.Id = je.[TenantId]
                WHERE je.[Id] > @MaxReadId AND je.[Id] <= @MaxDboId
                ORDER BY je.[Id];
                SET @ingested_job_events = @@ROWCOUNT;
                   
                END;");

            // Drops [read].[MigrateRobotLogs] only when it exists, in a batch of its own, so the
            // CREATE below starts a fresh batch as SQL Server requires. The new procedure reports
            // @rt, the rows inserted by one call, and @NotValidJsonCount, the unparsed rows in
            // that call's Id range.
            migrationBuilder.Sql(
            @"
            IF OBJECT_ID('[read].[MigrateRobotLogs]', 'P') IS NOT NULL
            DROP PROCEDURE [read].[MigrateRobotLogs];
            ");

            // Works by Id range rather than TOP. The lower bound is one past the highest read Id,
            // or the lowest [dbo] Id when the read table is empty; if [dbo] is also empty,
            // @LowerBound stays NULL and nothing matches. BETWEEN includes both ends. With a read
            // max of 1000 and a batch of 100000, the range is 1001 to 101001. If the next [dbo] Id
            // is 250000, it becomes 1001 to 350000, so a gap in Ids cannot stall progress. Rows
            // holding valid JSON get their fields through OPENJSON and a NULL RawMessage. Other
            // rows keep their RawMessage text and get NULL fields.
            migrationBuilder.Sql(
            @" CREATE PROCEDURE [read].[MigrateRobotLogs]
                    @BatchSize int = 100000,
                    @rt int OUTPUT,
                    @NotValidJsonCount bigint OUTPUT
                
                AS
                BEGIN

                DECLARE @LowerBound BIGINT;
                DECLARE @UpperBound BIGINT;
                DECLARE @MaxReadId BIGINT;
                DECLARE @NextDboID BIGINT;
                SELECT @MaxReadId=COALESCE(MAX([Id]), -1) FROM [read].[RobotLogs];

                -- select lower bound of range
                -- -1 in Read DB is special case and means start with smallest dbo Id
                -- otherwise start with MaxReadId+1
                IF @MaxReadId = -1
                    SELECT top 1 @LowerBound=COALESCE(Id, -1)
                    FROM [dbo].[RobotLogs] r
                    WHERE r.[Id] > @MaxReadId
                    ORDER BY Id
                ELSE
                    SELECT  @LowerBound=@MaxReadId+1
                
                -- select upper bound of range
                -- try UB=@LowerBound+100000
                -- and check if (MIN(id) read > LB) > UB then UB=LB + batch size 
                SET @UpperBound=@LowerBound + @BatchSize;
                SELECT @NextDboID=MIN([Id]) FROM [dbo].[RobotLogs] WHERE [Id] >= @LowerBound;
                IF @NextDboID > @UpperBound
                    SET @UpperBound=@NextDboID + @BatchSize;
               
                WITH ValidatedRobotLogs AS (
                    SELECT *, ISJSON(RawMessage) AS IsValidJson
                    FROM [dbo].RobotLogs r
                    WHERE r.[Id] BETWEEN @LowerBound AND @UpperBound
                )
                INSERT INTO [read].[RobotLogs]
                   ([Id]
                   ,[TenantId]
                   ,[TenantKey]
                   ,[OrganizationUnitId]
                   ,[JobKey]
                   ,[MachineId]
                   ,[MachineName]
                   ,[ProcessName]
                   ,[WindowsIdentity]
                   ,[RobotName]
                   ,[RawMessage]
                   ,[Message]
                   ,[LevelOrdinal]
                   ,[Level]
                   ,[LogType]
                   ,[FingerPrint]
                   ,[ProcessVersion]
                   ,[FileName]
                   ,[TransactionId]
                   ,[QueueName]
                   ,[IndexName]
                   ,[Source]
                   ,[TotalExecutionTimeInSeconds]
                   ,[ActivityInfo]
                   ,[TransactionState]
                   ,[TransactionExecutionTime]
                   ,[ProcessingExceptionType]
                   ,[ProcessingExceptionReason]
                   ,[QueueItemReviewStatus]
                   ,[QueueItemPriority]
                   ,[InsertedAt]
                   ,[hashkey]
                   ,[TransactionStatus]
                   ,[InitiatedBy]
                   ,[IsValidJson]
                   ,[Timestamp])
                SELECT
                    r.Id,
                    r.TenantId,
                    lower( t.[Key] ) AS TenantKey,
                    r.OrganizationUnitId,
                    r.JobKey,
                    r.MachineId,
                    SUBSTRING(RM.MachineName, 0, 255) AS MachineName,
                    r.ProcessName,
                    r.WindowsIdentity,
                    r.RobotName,
                    NULL AS RawMessage,
                    SUBSTRING(r.[Message], 0, 4000) AS [Message],
                    r.LevelOrdinal,
                    SUBSTRING(RM.[level], 0, 64) AS [level],
                    SUBSTRING(RM.[logType], 0, 64) AS [logType],
                    SUBSTRING(RM.[fingerPrint], 0, 128) AS [fingerPrint],
                    SUBSTRING(RM.[processVersion], 0, 128) AS [processVersion],
                    SUBSTRING ( RM.[fileName], 0, 4000) AS [fileName],
                    SUBSTRING(RM.transactionId, 0, 128) AS transactionId,
                    SUBSTRING ( RM.QueueName, 0, 4000)  AS QueueName,
                    SUBSTRING ( RM.IndexName, 0, 4000)  AS IndexName,
                    SUBSTRING(RM.[Source], 0, 128) AS [Source],
                    TRY_CAST(RM.TotalExecutionTimeInSeconds AS INT) AS TotalExecutionTimeInSeconds,
                    SUBSTRING ( RM.ActivityInfo, 0, 4000)  AS ActivityInfo,
                    SUBSTRING(RM.TransactionState, 0, 64) AS TransactionState,
                    TRY_CONVERT(float, RM.TransactionExecutionTime) AS TransactionExecutionTime,
                    SUBSTRING(RM.ProcessingExceptionType, 0, 64) AS ProcessingExceptionType,
                    SUBSTRING ( RM.ProcessingExceptionReason, 0, 4000)  AS ProcessingExceptionReason,
                    SUBSTRING(RM.QueueItemReviewStatus, 0, 64) AS QueueItemReviewStatus,
                    SUBSTRING(RM.QueueItemPriority, 0, 64) AS QueueItemPriority,
                    CURRENT_TIMESTAMP AS InsertedAt,
                    r.TenantId AS hashkey,
                    SUBSTRING(RM.TransactionStatus, 0, 128) AS TransactionStatus,
                    SUBSTRING(RM.InitiatedBy, 0, 256) AS InitiatedBy,
                    r.IsValidJson,
                    r.[TimeStamp]
                FROM ValidatedRobotLogs r
                CROSS APPLY OPENJSON(r.[RawMessage]) 
                    WITH (
                        MachineName NVARCHAR(max) '$.machineName',
                        [level] NVARCHAR(max) '$.level',
                        logType NVARCHAR(max) '$.logType',
                        fingerPrint NVARCHAR(max) '$.fingerprint',
                        processVersion NVARCHAR(max) '$.processVersion',
                        [fileName]  NVARCHAR(max) '$.fileName',
                        transactionId NVARCHAR(max) '$.transactionId',
                        QueueName NVARCHAR(max) '$.queueName',
                        IndexName NVARCHAR(max) '$.indexName',
                        [Source] NVARCHAR(max) '$.source',
                        TotalExecutionTimeInSeconds NVARCHAR(max) '$.totalExecutionTimeInSeconds',
                        ActivityInfo NVARCHAR(max) '$.activityInfo',
                        TransactionState NVARCHAR(max) '$.transactionState',
                        TransactionStatus NVARCHAR(max) '$.transactionStatus',
                        TransactionExecutionTime NVARCHAR(max) '$.transactionExecutionTime',
                        ProcessingExceptionType NVARCHAR(max) '$.processingExceptionType',
                        ProcessingExceptionReason NVARCHAR(max) '$.processingExceptionReason',
                        QueueItemReviewStatus NVARCHAR(max) '$.queueItemReviewStatus',
                        QueueItemPriority NVARCHAR(max) '$.queueItemPriority',
                        InitiatedBy NVARCHAR(max) '$.initiatedBy'
                    ) RM
                LEFT JOIN [dbo].[Tenants] t ON t.Id = r.[TenantId]
                WHERE r.IsValidJson=1
                UNION ALL
                SELECT
                    r.Id,
                    r.TenantId,
                    lower( t.[Key] ) AS TenantKey,
                    r.OrganizationUnitId,
                    r.JobKey,
                    r.MachineId,
                    NULL AS MachineName,
                    r.ProcessName,
                    r.WindowsIdentity,
                    r.RobotName,
                    SUBSTRING(r.RawMessage, 0, 4000) AS RawMessage,
                    SUBSTRING(r.[Message], 0, 4000) AS [Message],
                    r.LevelOrdinal,
                    NULL AS [level],
                    NULL AS [logType],
                    NULL AS [fingerPrint],
                    NULL AS [processVersion],
                    NULL AS [fileName],
                    NULL AS transactionId,
                    NULL AS QueueName,
                    NULL AS IndexName,
                    NULL AS [Source],
                    NULL AS TotalExecutionTimeInSeconds,
                    NULL  AS ActivityInfo,
                    NULL AS TransactionState,
                    NULL AS TransactionExecutionTime,
                    NULL AS ProcessingExceptionType,
                    NULL  AS ProcessingExceptionReason,
                    NULL AS QueueItemReviewStatus,
                    NULL AS QueueItemPriority,
                    CURRENT_TIMESTAMP AS InsertedAt,
                    r.TenantId AS hashkey,
                    NULL AS TransactionStatus,
                    NULL AS InitiatedBy,
                    r.IsValidJson,
                    r.[TimeStamp]
                FROM ValidatedRobotLogs r
                LEFT JOIN [dbo].[Tenants] t ON t.Id = r.[TenantId]
                WHERE r.IsValidJson=0;
                SET @rt = @@ROWCOUNT;

                SELECT  @NotValidJsonCount = COUNT(1) 
                FROM [read].RobotLogs 
                WHERE Id BETWEEN @LowerBound AND @UpperBound AND IsValidJson=0;

                END;");

        }

        /// <summary>
        /// Left empty, so rolling this migration back changes neither the schema nor the
        /// procedures. Whatever Up created under [read] stays in place until another migration
        /// drops or replaces it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
