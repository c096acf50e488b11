-- Stand-in sample data (not part of the product): rows that the Insights data pipeline would have written to the read
-- tables for the stand-in Orchestrator's DefaultTenant, so that the portal's ROI manual values and JSON custom fields
-- screens have processes, queues and JSON fields to show. The Snowflake stand-in runs it after the schema file.
INSERT INTO JOBS (ID, TENANTKEY, PROCESSNAME, HASHKEY) VALUES
    (1, '7a1c9e2b-4d6f-4e8a-b1c3-5d7e9f0a2b43', 'Invoices', 'h-invoices'),
    (2, '7a1c9e2b-4d6f-4e8a-b1c3-5d7e9f0a2b43', 'Orders', 'h-orders');

INSERT INTO HASHKEYS (HASHKEY) VALUES ('h-invoices'), ('h-orders');

INSERT INTO QUEUEITEMS (ID, TENANTKEY, QUEUENAME) VALUES (1, '7a1c9e2b-4d6f-4e8a-b1c3-5d7e9f0a2b43', 'Claims');

INSERT INTO RobotDynamicJsonMetadata (TenantKey, ProcessName, Fields)
    SELECT '7a1c9e2b-4d6f-4e8a-b1c3-5d7e9f0a2b43', 'Invoices', PARSE_JSON('["amount", "customer"]');

INSERT INTO QueueDynamicJsonMetadata (TenantKey, QueueName, SpecificFields, AnalyticsFields, OutputFields)
    SELECT '7a1c9e2b-4d6f-4e8a-b1c3-5d7e9f0a2b43', 'Claims', PARSE_JSON('["claimId"]'), PARSE_JSON('["region"]'), PARSE_JSON('["paid"]');
