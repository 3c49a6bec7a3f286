-- Stand-in for the CDR tables of the MX's call database (cdrdb): call sessions, calls, users
-- and groups, as the CDR queries of MXreport/data/db-schema.xml read them.
-- Loaded by stubs/db/start.sh (before schema.sql, by glob order); drops and recreates only its
-- own tables. Sample rows are written in UTC and dated "yesterday" (08:00-15:00 UTC), so that
-- relative-date conditions such as Yesterday or Last7Days find them.
-- Column names the code reads: MXreport/src/ReportEngines/Constants.cs (struct CDR),
-- MXreport/src/ReportEngines/CDR/CDRDataProcessor.cs.
CREATE DATABASE IF NOT EXISTS cdrdb CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
USE cdrdb;
SET time_zone = '+00:00';

DROP TABLE IF EXISTS users, callgroups, groupmembers, cdr, cdr_stats_call;

CREATE TABLE users (
  id        BIGINT       NOT NULL PRIMARY KEY,
  extension VARCHAR(32)  NOT NULL,
  fullname  VARCHAR(128) NOT NULL
);
INSERT INTO users VALUES (101, '201', 'Alice Agent'), (102, '202', 'Bob Agent'), (103, '203', 'Carol Supervisor');

-- grouptype uses the SERVICE_TYPE codes (3 = ACD group)
CREATE TABLE callgroups (
  id        BIGINT       NOT NULL PRIMARY KEY,
  extension VARCHAR(32)  NOT NULL,
  name      VARCHAR(128) NOT NULL,
  grouptype INT          NOT NULL
);
INSERT INTO callgroups VALUES (11, '600', 'Sales', 3), (12, '601', 'Support', 3);

CREATE TABLE groupmembers (
  group_id BIGINT NOT NULL,
  user_id  BIGINT NOT NULL,
  PRIMARY KEY (group_id, user_id)
);
INSERT INTO groupmembers VALUES (11, 101), (11, 102), (12, 102), (12, 103);

-- One row per call session. TERMINATIONREASONCODE 3 = transferred, chained through
-- SESSIONIDTRANSFEREDTO/FROM; SERVICE_TYPE 3, 9, 10 = ACD group; DIRECTION 0 internal,
-- 1 inbound, 2 outbound, 3 forwarded out, 4 unknown; ICC_RESULT 0 none, 1 answered,
-- 2 abandoned, 3 dropped, 4 overflowed, 5 redirected, 6 ring-no-answer, 7 voice mail, 8 self parked.
CREATE TABLE cdr (
  SESSIONID               BIGINT       NOT NULL PRIMARY KEY,
  CALLID                  BIGINT       NOT NULL,
  STARTTIME               TIMESTAMP    NULL DEFAULT NULL,
  RINGTIME                INT          NOT NULL DEFAULT 0,
  TALKTIME                INT          NOT NULL DEFAULT 0,
  HOLDTIME                INT          NOT NULL DEFAULT 0,
  HOLDCOUNT               INT          NOT NULL DEFAULT 0,
  QUEUETIME               INT          NOT NULL DEFAULT 0,
  CALLER_NUMBER           VARCHAR(64)  NULL,
  CALLER_NAME             VARCHAR(128) NULL,
  CALLER_USER_ID          BIGINT       NULL,
  RECIPIENT_NUMBER        VARCHAR(64)  NULL,
  RECIPIENT_NAME          VARCHAR(128) NULL,
  RECIPIENT_USER_ID       BIGINT       NULL,
  GROUP_ID                BIGINT       NULL,
  SERVICE_TYPE            INT          NOT NULL DEFAULT 1,
  DIRECTION               INT          NOT NULL DEFAULT 0,
  ANSWERED                INT          NOT NULL DEFAULT 0,
  ICC_RESULT              INT          NOT NULL DEFAULT 0,
  TERMINATIONREASONCODE   SMALLINT     NULL,
  SESSIONIDTRANSFEREDFROM BIGINT       NULL,
  SESSIONIDTRANSFEREDTO   BIGINT       NULL,
  KEY (CALLID),
  KEY (STARTTIME)
);

-- One row per call
CREATE TABLE cdr_stats_call (
  CALLID    BIGINT    NOT NULL PRIMARY KEY,
  STARTTIME TIMESTAMP NULL DEFAULT NULL,
  DIRECTION INT       NOT NULL DEFAULT 0,
  ANSWERED  INT       NOT NULL DEFAULT 0
);

SET @d = CURDATE() - INTERVAL 1 DAY;

INSERT INTO cdr (SESSIONID, CALLID, STARTTIME, RINGTIME, TALKTIME, HOLDTIME, HOLDCOUNT, QUEUETIME,
                 CALLER_NUMBER, CALLER_NAME, CALLER_USER_ID, RECIPIENT_NUMBER, RECIPIENT_NAME,
                 RECIPIENT_USER_ID, GROUP_ID, SERVICE_TYPE, DIRECTION, ANSWERED, ICC_RESULT,
                 TERMINATIONREASONCODE, SESSIONIDTRANSFEREDFROM, SESSIONIDTRANSFEREDTO) VALUES
 -- 1001: inbound to ACD Sales, Alice answers and transfers to Bob (5001 -> 5002 -> 5003)
 (5001, 1001, TIMESTAMP(@d, '09:00:00'), 5, 120, 10, 1, 15, '5551234', 'John Customer', NULL, '201', 'Alice Agent', 101, 11, 3, 1, 1, 1, 3, NULL, 5003),
 (5002, 1001, TIMESTAMP(@d, '09:02:15'), 0,   5,  0, 0,  0, '5551234', 'John Customer', NULL, '202', 'Bob Agent',   102, 11, 1, 1, 1, 0, 3, 5001, NULL),
 (5003, 1001, TIMESTAMP(@d, '09:02:20'), 3,  60,  0, 0,  0, '5551234', 'John Customer', NULL, '202', 'Bob Agent',   102, 11, 1, 1, 1, 0, 0, 5002, NULL),
 -- 1002: inbound to ACD Support, abandoned in the queue
 (5004, 1002, TIMESTAMP(@d, '10:30:00'), 0,   0,  0, 0, 40, '5559876', 'Jane Caller', NULL, '601', 'Support', NULL, 12, 3, 1, 0, 2, 0, NULL, NULL),
 -- 1003: outbound by Carol, answered
 (5005, 1003, TIMESTAMP(@d, '11:15:00'), 8, 300,  0, 0,  0, '203', 'Carol Supervisor', 103, '5550001', 'Vendor', NULL, 12, 1, 2, 1, 1, 0, NULL, NULL),
 -- 1004: internal Alice -> Bob, not answered
 (5006, 1004, TIMESTAMP(@d, '13:00:00'), 20,  0,  0, 0,  0, '201', 'Alice Agent', 101, '202', 'Bob Agent', 102, NULL, 1, 0, 0, 6, 0, NULL, NULL),
 -- 1005: internal Bob -> Carol, answered
 (5007, 1005, TIMESTAMP(@d, '14:10:00'), 4,  90,  0, 0,  0, '202', 'Bob Agent', 102, '203', 'Carol Supervisor', 103, NULL, 1, 0, 1, 1, 0, NULL, NULL);

INSERT INTO cdr_stats_call VALUES
 (1001, TIMESTAMP(@d, '09:00:00'), 1, 1),
 (1002, TIMESTAMP(@d, '10:30:00'), 1, 0),
 (1003, TIMESTAMP(@d, '11:15:00'), 2, 1),
 (1004, TIMESTAMP(@d, '13:00:00'), 0, 0),
 (1005, TIMESTAMP(@d, '14:10:00'), 0, 1);
