-- Stand-in for the call-centre (ICC) tables of the MX's call database (cdrdb): agent presence,
-- ACD queue size and callback requests, as the ICC queries 1-3 of MXreport/data/db-schema.xml
-- read them (query 0, the calls, reads the cdr table of schema-cdr.sql).
-- Loaded by stubs/db/start.sh; drops and recreates only its own tables. Sample rows are in UTC,
-- dated "yesterday"; a presence's ENDTIME is its last second (the next state starts a second later),
-- as PresenceQueryProcessor counts it. PRESENCE holds the BasicPresence numbers 0..11
-- (MXreport/src/ReportEngines/ICC/ReportElementExtenders/ICCReportElementExtenders.cs).
CREATE DATABASE IF NOT EXISTS cdrdb CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
USE cdrdb;
SET time_zone = '+00:00';

DROP TABLE IF EXISTS presence, queuesize, callback_request;

CREATE TABLE presence (
  id        BIGINT    NOT NULL AUTO_INCREMENT PRIMARY KEY,
  USER_ID   BIGINT    NOT NULL,
  PRESENCE  INT       NOT NULL,
  STARTTIME TIMESTAMP NULL DEFAULT NULL,
  ENDTIME   TIMESTAMP NULL DEFAULT NULL     -- NULL = still in this state
);

CREATE TABLE queuesize (
  GROUP_ID  BIGINT    NOT NULL,
  STARTTIME TIMESTAMP NULL DEFAULT NULL,
  ENDTIME   TIMESTAMP NULL DEFAULT NULL,
  QUEUESIZE INT       NOT NULL
);

CREATE TABLE callback_request (
  id          BIGINT    NOT NULL AUTO_INCREMENT PRIMARY KEY,
  GROUP_ID    BIGINT    NOT NULL,
  REQUESTTIME TIMESTAMP NULL DEFAULT NULL,
  COMPLETED   INT       NOT NULL DEFAULT 0
);

SET @d = CURDATE() - INTERVAL 1 DAY;

INSERT INTO presence (USER_ID, PRESENCE, STARTTIME, ENDTIME) VALUES
 (101, 1, TIMESTAMP(@d, '08:30:00'), TIMESTAMP(@d, '11:59:59')),
 (101, 4, TIMESTAMP(@d, '12:00:00'), TIMESTAMP(@d, '12:29:59')),
 (101, 1, TIMESTAMP(@d, '12:30:00'), TIMESTAMP(@d, '13:59:59')),
 (101, 8, TIMESTAMP(@d, '14:00:00'), TIMESTAMP(@d, '14:04:59')),
 (102, 1, TIMESTAMP(@d, '08:45:00'), TIMESTAMP(@d, '12:59:59')),
 (102, 2, TIMESTAMP(@d, '13:00:00'), TIMESTAMP(@d, '13:29:59')),
 (103, 3, TIMESTAMP(@d, '09:00:00'), TIMESTAMP(@d, '13:59:59'));

INSERT INTO queuesize VALUES
 (11, TIMESTAMP(@d, '09:00:00'), TIMESTAMP(@d, '09:00:15'), 1),
 (11, TIMESTAMP(@d, '09:00:15'), TIMESTAMP(@d, '10:00:00'), 0),
 (12, TIMESTAMP(@d, '10:30:00'), TIMESTAMP(@d, '10:30:40'), 1);

INSERT INTO callback_request (GROUP_ID, REQUESTTIME, COMPLETED) VALUES
 (12, TIMESTAMP(@d, '10:31:00'), 1),
 (11, TIMESTAMP(@d, '11:40:00'), 0);
