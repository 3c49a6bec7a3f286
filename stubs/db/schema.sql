-- Stand-in for the MX phone system's CDR database (cdrdb), which lives on the MX server.
-- Loaded into a local MariaDB on 127.0.0.1 by stubs/db/start.sh; re-loading drops and recreates
-- the tables. Sample rows are written in UTC.
CREATE DATABASE IF NOT EXISTS cdrdb CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
USE cdrdb;
SET time_zone = '+00:00';

DROP TABLE IF EXISTS version, cadvalue;

-- ConnectionManager.GetDbVersion / VerifyLicense, ReportFactory.SetCdrDbVersion: version >= 162.
CREATE TABLE version (
  version     INT          NOT NULL,
  fingerprint VARCHAR(255) NULL
);
INSERT INTO version (version, fingerprint) VALUES (170, 'LOCAL-TEST-FINGERPRINT');

-- Call attached data (Schema.AddCADElements).
CREATE TABLE cadvalue (
  CALLID         BIGINT       NOT NULL,
  cadname        VARCHAR(64)  NOT NULL,
  CADVALUE       VARCHAR(255) NULL,
  CADDESCRIPTION VARCHAR(255) NULL,
  KEY (CALLID),
  KEY (cadname)
);
INSERT INTO cadvalue (CALLID, cadname, CADVALUE, CADDESCRIPTION) VALUES
  (1001, 'Account', '4711', 'Gold customer'),
  (1002, 'Account', '0815', NULL),
  (1003, 'Campaign', 'Spring', 'Spring sale');

CREATE USER IF NOT EXISTS 'cdr_reader'@'127.0.0.1' IDENTIFIED BY 'cdr_reader';
CREATE USER IF NOT EXISTS 'cdr_reader'@'localhost' IDENTIFIED BY 'cdr_reader';
GRANT SELECT ON cdrdb.* TO 'cdr_reader'@'127.0.0.1';
GRANT SELECT ON cdrdb.* TO 'cdr_reader'@'localhost';
FLUSH PRIVILEGES;
