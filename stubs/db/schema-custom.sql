-- Stand-in for the tables the MXAdmin custom (.frx) reports read from the MX's call database (cdrdb):
-- agent log-ins to ACD groups, user presence states and agent activity in groups. The reports'
-- SQL is in Cyronex.ReportBuilder/Reports/MXAdmin/*.frx; it also joins users, callgroups,
-- groupmembers and cdr of schema-cdr.sql. Column types follow what the DataProcessors in
-- Cyronex.ReportBuilder/src/DataProcessor/MXAdmin/*.cs read.
-- Loaded by stubs/db/start.sh; drops and recreates only its own tables. Sample rows are in UTC,
-- dated "yesterday".
CREATE DATABASE IF NOT EXISTS cdrdb CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
USE cdrdb;
SET time_zone = '+00:00';

DROP TABLE IF EXISTS agent_login, user_stat, group_agent_stat;

-- A log-in of an agent to an ACD group; LOGOUTTIME NULL = still logged in.
CREATE TABLE agent_login (
  id         BIGINT    NOT NULL AUTO_INCREMENT PRIMARY KEY,
  USER_ID    BIGINT    NOT NULL,
  GROUP_ID   BIGINT    NOT NULL,
  LOGINTIME  TIMESTAMP NULL DEFAULT NULL,
  LOGOUTTIME TIMESTAMP NULL DEFAULT NULL
);

-- A presence state of a user. STATTYPE: HI_STAT_COMPUTER_* 1 available, 2 not available, 3 busy,
-- 4 at lunch, 5 in a meeting, 6 be right back, 7 appear offline, 10 do not disturb; agent states
-- 8 wrap up, 9 active.
CREATE TABLE user_stat (
  id        BIGINT      NOT NULL AUTO_INCREMENT PRIMARY KEY,
  USER_ID   BIGINT      NOT NULL,
  STATTYPE  BIGINT      NOT NULL,
  STATNAME  VARCHAR(64) NOT NULL,
  STARTTIME TIMESTAMP   NULL DEFAULT NULL,
  ENDTIME   TIMESTAMP   NULL DEFAULT NULL
);

-- What an agent did in a group. STATTYPE 1 answered (talk), 2 hold, 3 wrap up, 4 not ready.
CREATE TABLE group_agent_stat (
  id        BIGINT    NOT NULL AUTO_INCREMENT PRIMARY KEY,
  USER_ID   BIGINT    NOT NULL,
  GROUP_ID  BIGINT    NOT NULL,
  STATTYPE  BIGINT    NOT NULL,
  STARTTIME TIMESTAMP NULL DEFAULT NULL,
  ENDTIME   TIMESTAMP NULL DEFAULT NULL
);

SET @d = CURDATE() - INTERVAL 1 DAY;

INSERT INTO agent_login (USER_ID, GROUP_ID, LOGINTIME, LOGOUTTIME) VALUES
 (101, 11, TIMESTAMP(@d, '08:30:00'), TIMESTAMP(@d, '14:05:00')),
 (102, 11, TIMESTAMP(@d, '08:45:00'), TIMESTAMP(@d, '13:30:00')),
 (102, 12, TIMESTAMP(@d, '08:45:00'), TIMESTAMP(@d, '13:30:00')),
 (103, 12, TIMESTAMP(@d, '09:00:00'), TIMESTAMP(@d, '14:00:00'));

INSERT INTO user_stat (USER_ID, STATTYPE, STATNAME, STARTTIME, ENDTIME) VALUES
 (101, 1, 'Available',     TIMESTAMP(@d, '08:30:00'), TIMESTAMP(@d, '12:00:00')),
 (101, 4, 'At Lunch',      TIMESTAMP(@d, '12:00:00'), TIMESTAMP(@d, '12:30:00')),
 (101, 1, 'Available',     TIMESTAMP(@d, '12:30:00'), TIMESTAMP(@d, '14:00:00')),
 (101, 8, 'Wrap Up',       TIMESTAMP(@d, '14:00:00'), TIMESTAMP(@d, '14:05:00')),
 (102, 1, 'Available',     TIMESTAMP(@d, '08:45:00'), TIMESTAMP(@d, '13:00:00')),
 (102, 2, 'Not Available', TIMESTAMP(@d, '13:00:00'), TIMESTAMP(@d, '13:30:00')),
 (103, 3, 'Busy',          TIMESTAMP(@d, '09:00:00'), TIMESTAMP(@d, '13:00:00')),
 (103, 9, 'Active',        TIMESTAMP(@d, '13:00:00'), TIMESTAMP(@d, '14:00:00'));

INSERT INTO group_agent_stat (USER_ID, GROUP_ID, STATTYPE, STARTTIME, ENDTIME) VALUES
 (101, 11, 1, TIMESTAMP(@d, '09:00:05'), TIMESTAMP(@d, '09:02:05')),
 (101, 11, 2, TIMESTAMP(@d, '09:01:00'), TIMESTAMP(@d, '09:01:10')),
 (101, 11, 3, TIMESTAMP(@d, '14:00:00'), TIMESTAMP(@d, '14:05:00')),
 (102, 11, 1, TIMESTAMP(@d, '09:02:23'), TIMESTAMP(@d, '09:03:23')),
 (102, 11, 4, TIMESTAMP(@d, '13:00:00'), TIMESTAMP(@d, '13:30:00'));
