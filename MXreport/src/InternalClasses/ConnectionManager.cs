/*
 * Drives an MX login and hands out MySQL connections through the tunnel that login sets up.
 * Connect resolves the MX host and loads the MXreport2MX library through SecurityManager. It then
 * runs SAML SSO or MFA, brings up a named-pipe MySQL proxy, checks the database version and
 * verifies the license. The Create*OpenedConnection methods and ExecuteQuery then open connections
 * from the stored MxConnection, under a shared mutex when the connection is secured. When opening
 * fails with a MySqlException, CreateOpenedConnection re-raises the proxy and retries once.
 * Connect must succeed before the connection and query methods are used, because they read
 * MxConnection, its PipeName and the time zone it settles.
 */
using MXreport;
using Cyronex.ReportBuilder;
using Cyronex.Utils;
using Cyronex.Utils.DbUtils;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Net;
using Cyronex.Utils.Logger;
using MXreport.Types;
using System.Threading;
using System.Windows.Forms;


namespace MXreport.InternalClasses
{
	/// <summary>
	/// Owns the mutex and the SecurityManager, so Dispose releases both.
	/// </summary>
	class ConnectionManager : IDisposable
	{
		/// <summary>
		/// Holds the factory built by the last GetCustomReportFactory call; each call replaces it.
		/// </summary>
		private Cyronex.ReportBuilder.ReportFactory customReportFactory;

		/// <summary>
		/// When true, Connect skips the MFA check. This class only ever sets it to true: after a
		/// successful SAML login and for command-line runs.
		/// </summary>
		public bool skipMFA;
		/// <summary>
		/// Serializes connection opening, but only for connections whose IsDbConnectionSecured is
		/// true. Each lock must be released on the same thread, since Mutex is thread-owned.
		/// </summary>
		Mutex dbMutex = new Mutex();

		/// <summary>
		/// Seconds, as MySqlCommand.CommandTimeout expects, so 3600 is one hour; only ExecuteQuery
		/// applies it.
		/// </summary>
		public int CommandTimeout = 3600;
		public SecurityManager sManager = new SecurityManager();
		public MXConnection MxConnection { get; private set; }
		public string MySqlServerVersion { get; private set; }
		public string MXTimeZone { get; private set; }
		public string ErrorMessage { get; private set; }
		public string DllPath { get { return sManager.DllPath; } }
		public int DllApiVersion { get { return sManager.ApiVersion; } }
		public LicenseValidationResult LicenseValidationStatus { get; private set; }
		/// <summary>
		/// Only LicenseVerified counts; DatabaseError and LicenseError both read as invalid.
		/// </summary>
		public bool IsLicenseValid { get { return LicenseValidationStatus == LicenseValidationResult.LicenseVerified; } }
		public string LicenseValidationCaption
		{
			get
			{
				if (LicenseValidationStatus == LicenseValidationResult.DatabaseError)
					return "License not verified: DB connection error";

				if (LicenseValidationStatus == LicenseValidationResult.LicenseError)
					return "License Not Valid";

				// LicenseVerified, and any status other than the two above, yields no caption.
				return string.Empty;
			}
		}
		public string LicenseValidationMessage { get; private set; }
		public bool CommandLineExecution = false;

		public IReportFactory GetCustomReportFactory()
		{
			// The new connection goes to the data provider and stays open for the factory's use;
			// this method does not close it.
			MySqlConnection connection = CreateOpenedConnection();
			customReportFactory = new ReportFactory(new CustomReportDataProvider(connection),
				GD.Instance.AppSettings.TimeZone, GD.Instance.Schema.AuxiliaryLists);

			customReportFactory.RegisterGetParentDatasetHandler(ParentDataSetLoader.GetParentDataset);
			customReportFactory.RegisterGetParentSqlQueryHandler(ParentDataSetLoader.GetParentSqlQuery);

			// DbVersion and MxVersion are filled by Connect, so before a successful Connect these
			// read as 0 and an empty version.
			customReportFactory.CDRVersion = "DB version = " + DbVersion;
			customReportFactory.MXVersion = "MX version = " + MxVersion;

			return customReportFactory;
		}

		public bool Connect(MXConnection mxConn, OnUpdateLoginProgress onUpdateLoginProgress = null)
		{
			// Connect runs one fixed chain of steps and stops at the first failure, returning
			// false with ErrorMessage set. A true result means the tunnel is up, the DB version is
			// at least 162 and the license is verified.
			string s = string.Empty;

			// Cleared first so a stale message from an earlier attempt cannot survive a successful
			// call.
			ErrorMessage = string.Empty;

			MxConnection = mxConn;
			Logger.Info("Connection: " + mxConn.ToStringExt());

			s = "Resolving IP address: " + MxConnection.MXAddress;
			Logger.Info(s);
			if (onUpdateLoginProgress != null) onUpdateLoginProgress(s);

			// Resolve IP address
			IPAddress MxAddress = SysUtils.GetIPAddress(MxConnection.MXAddress);
			if (MxAddress == null)
			{
                ErrorMessage = MxConnection.ConnectionErrorMessageMX + string.Format("\r\nFailed to connect to '{0}'. Unable to resolve host name.", MxConnection.MXAddress);
				Logger.Error(ErrorMessage);
				return false;
			}

			// Load MXreport2MX dll
			s = string.Format("Connecting to MX: {0} ...", MxAddress.ToString());
			Logger.Info(s);
			if (onUpdateLoginProgress != null) onUpdateLoginProgress(s);
			// Loading the library also fills sManager fields read below: AuthMethod, SSO data,
			// MxVersion, proxy support and the time zone.
			SecurityManager.LoadResult result = sManager.LoadDll(MxAddress, MxConnection.MXUser);

			Logger.Trace("DllPath=" + sManager.DllPath);
			Logger.Trace("AuthMethod=" + sManager.AuthMethod.ToString());

			if (result != SecurityManager.LoadResult.Success)
			{
				ErrorMessage = MxConnection.ConnectionErrorMessageMX + "\r\nUnable to obtain information from MX.\r\n" + sManager.ErrorMessage;
				Logger.Error(ErrorMessage);
				return false;
			}
			else if (sManager.AuthMethod == SecurityManager.AuthenticationMethod.AM_SSO_SAML)
			{
				if (SSOAuthenticate(MxAddress, sManager.SsoUrl, sManager.SsoToken, sManager.SsoTokenLifetime))
				{ 
					Logger.Info("SAML SSO Authentication success");
					// A SAML login stands in for MFA, so the MFA block below is bypassed.
					skipMFA = true;
				}
				else
				{
					ErrorMessage = "SSO Authentication failed";
					Logger.Error(ErrorMessage);
					return false;
				}
			}

			if (!skipMFA)
			{
				// Multi-factor authentication
				mfa mfa = new mfa(MxAddress.ToString(), MxConnection.MXUser, MxConnection.MXPassword);
				// Status 0, 2 and 3 end the login; any other status falls through and the login
				// continues.
				switch (mfa.status)
				{
					case 0:
						ErrorMessage = MxConnection.ConnectionErrorMessageMX + "\r\nLogin/password error or user is not an Administrator";
						Logger.Warning(ErrorMessage);
						return false;
					case 2:
						// Status 2 means a code was sent, so the user has to log in again with it.
						ErrorMessage = "New code was generated and sent";
						Logger.Info(ErrorMessage);
						return false;
					case 3:
						ErrorMessage = "Authentification error \r\n" + mfa.message;
						Logger.Warning(ErrorMessage);
						return false;
				}

				mfa = null;
			}

			s = "Connected to MX: " + MxAddress.ToString();
			Logger.Info(s);
			if (onUpdateLoginProgress != null) onUpdateLoginProgress(s);


			// verify secure connection support
			if (!sManager.IsMySqlProxySupported)
			{
				ErrorMessage = MxConnection.ConnectionErrorMessageMX + "\r\nSecure connection is not supported for MX!\r\n" + sManager.ErrorMessage;
				Logger.Error(ErrorMessage);
				return false;
			}

			MxVersion = sManager.MxVersion;

			Logger.Info(string.Format("MX Version: [{0}], MXreport2MX API Version: [{1}]", MxVersion, sManager.ApiVersion));

			// Bring up MXR tunnel
			MxConnection.PipeName = string.Format("mysqlproxy{0}", DateTime.Now.Millisecond);

			s = string.Format("Establishing tunnel: {0} ... ", MxConnection.PipeName);
			Logger.Info(s);
			if (onUpdateLoginProgress != null) onUpdateLoginProgress("Establishing tunnel...");
			// Every ProxyResult other than the three failure groups below counts as success.
			SecurityManager.ProxyResult mysqlProxyResult = sManager.MySqlProxyUp(MxConnection.PipeName, MxConnection.MXUser, MxConnection.MXPassword);

			if (mysqlProxyResult == SecurityManager.ProxyResult.LoginFailed)
			{
				ErrorMessage = MxConnection.ConnectionErrorMessageMX + "\r\nLogin/password error or user is not an Administrator";
				Logger.Warning(ErrorMessage);
				return false;
			}

			if (mysqlProxyResult == SecurityManager.ProxyResult.AccessDenied)
			{
				ErrorMessage = string.Format(MxConnection.ConnectionErrorMessageMX + "\r\nAccess denied. User [{0}] does not have permission to access.", MxConnection.MXUser);
				Logger.Warning(ErrorMessage);
				return false;
			}

			if (mysqlProxyResult == SecurityManager.ProxyResult.ProxyFailed || mysqlProxyResult == SecurityManager.ProxyResult.UnknownError)
			{
				ErrorMessage = string.Format(MxConnection.ConnectionErrorMessageMX + "\r\nSecure communication failure! Failed to bring up tunnel (Error code: {0}).", mysqlProxyResult.ToString());
				Logger.Error(ErrorMessage);
				return false;
			}

			if (onUpdateLoginProgress != null) onUpdateLoginProgress("Connecting to database: " + MxConnection.MySqlHostFinal);
			// DbConnect opens a test connection through the new tunnel and fails the login when
			// the DB version is below 162.
			if (!DbConnect())
				return false;

			//
			// License verification
			//
			if (onUpdateLoginProgress != null) onUpdateLoginProgress("License verification...");
			if ((VerifyLicense() == LicenseValidationResult.DatabaseError) | (VerifyLicense() == LicenseValidationResult.LicenseError))
			{
				ErrorMessage = LicenseValidationMessage;
				return false;
			}

			string LogMessage = "";
			// CommandLineExecution is set by TryToConnectUsingCommandLine and selects the
			// Scheduller or UI wording of the login record sent to MX.
			if (GD.Instance.ConnectionManager.CommandLineExecution)
			{
				LogMessage = string.Format("MxReport login success. User '{0}' authenticated (Scheduller).", MxConnection.MXUser);
			}
			else
			{
				LogMessage = string.Format("MxReport login success. User '{0}' authenticated (UI).", MxConnection.MXUser);
			}
			GD.Instance.ConnectionManager.sManager.MXreport2MX_log_mxreport(LogMessage, "", 0);
			return true;
		}

		private bool SSOAuthenticate(IPAddress address, string url, string token, int tokenLifetime)
		{
			bool result = false;
			// The SSO dialog runs on its own STA thread, because WinForms dialogs need a
			// single-threaded apartment. Join blocks the caller until the dialog closes, and the
			// lambda writes its outcome into result.
			Thread t = new Thread(() =>
			{
				using (ssoForm ssoForm = new ssoForm(address, url, token, tokenLifetime))
				{
					if (ssoForm.ShowDialog() == DialogResult.OK) result = true;
				}
			});

			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			t.Join();

			return result;
		}

		public void DbMutexLock(MXConnection mxConn)
		{
			// Unsecured connections skip the mutex entirely, so lock and release must be given the
			// same MXConnection to stay paired.
			if (mxConn.IsDbConnectionSecured)
			{
				Logger.Trace("Lock dbMutex...");
				dbMutex.WaitOne();
				Logger.Trace("Locked");
			}
		}

		public void DbMutexRelease(MXConnection mxConn)
		{
			if (mxConn.IsDbConnectionSecured)
			{
				Logger.Trace("Release dbMutex...");
				// ReleaseMutex throws if the calling thread does not own the mutex, so this must
				// follow a matching DbMutexLock on the same thread.
				dbMutex.ReleaseMutex();
				Logger.Trace("Released");
			}
		}

		// Creates opened connection
		public MySqlConnection CreateOpenedConnection()
		{
			Logger.Log();

			// The password-suppressed string is only for the log; the full string is what actually
			// opens the connection.
			string loggedConnectionString = MxConnection.GetMySqlConnectionString(getDirectMXConnection: false, suppressPassword: true);
			string connectionString = MxConnection.GetMySqlConnectionString(getDirectMXConnection: false, suppressPassword: false);

			Logger.Info(string.Format("Connecting to database ({0}): {1}", MxConnection.DestinationType, loggedConnectionString));

			MySqlConnection conn = null;

			// Mutex is re-entrant for its owner, so callers such as ExecuteQuery that already hold
			// the lock can still call this.
			DbMutexLock(MxConnection);

			try
			{
				try
				{
					Logger.Trace("Opening connection...");
					conn = new MySqlConnection(connectionString);
					conn.Open();
					Logger.Info("Success! MySql Server version: " + conn.ServerVersion);
				}
				catch (MySqlException ex)
				{
					Logger.Warning(string.Format("MySQL connection error: ({0}) {1}", ex.ErrorCode, ex.Message));
					Logger.Info("Trying to restore MySQL Proxy...");
					// A MySqlException is taken to mean the tunnel dropped. The proxy is raised
					// again on the saved pipe, the same connection object is reopened once, and a
					// second failure propagates to the caller.
					sManager.MySqlProxyUp(MxConnection.PipeName, MxConnection.MXUser, MxConnection.MXPassword);
					// retrying connection 
					conn.Open();
					Logger.Info("MySQL Proxy restored sucessfully");

					// License state is checked again after the proxy is restored.
					VerifyLicense();
				}

				// Sets the session time zone on every connection this method returns, including
				// reconnected ones.
				AfterConnectionEstablished(conn);
			}
			finally
			{
				DbMutexRelease(MxConnection);
			}
			return conn;
		}

		// Creates opened connection to MX database server
		MySqlConnection CreateMXOpenedConnection()
		{
			Logger.Log();

			string loggedConnectionString = MxConnection.GetMySqlConnectionString(getDirectMXConnection: true, suppressPassword: true);
			string connectionString = MxConnection.GetMySqlConnectionString(getDirectMXConnection: true, suppressPassword: false);

			Logger.Info(string.Format("Connecting to database (MX): {0}", loggedConnectionString));

			MySqlConnection conn = null;

			DbMutexLock(MxConnection);

			try
			{
				conn = new MySqlConnection(connectionString);
				try
				{
					conn.Open();
					Logger.Info("Success! MySql Server version: " + conn.ServerVersion);
				}
				catch (System.Exception ex)
				{
					ErrorMessage = string.Format("Error connecting to the MX: {0}\r\n{1}", MxConnection.MXAddress, ex.Message);
					Logger.Error(ErrorMessage);
					Logger.Info("Trying to restore MySQL Proxy...");
					sManager.MySqlProxyUp(MxConnection.PipeName, MxConnection.MXUser, MxConnection.MXPassword);
					// retrying connection 
					conn.Open();
					Logger.Info("MySQL Proxy restored sucessfully");
					VerifyLicense();
					return conn;
				}
			}
			finally
			{
				DbMutexRelease(MxConnection);
			}

			return conn;
		}

		// Creates custom opened connection
		public MySqlConnection CreateCustomOpenedConnection(MXConnection mxConn)
		{
			Logger.Log();

			Logger.Info("Connection: " + mxConn.ToStringExt());

			string loggedConnectionString = mxConn.GetMySqlConnectionString(getDirectMXConnection: false, suppressPassword: true);
			string connectionString = mxConn.GetMySqlConnectionString(getDirectMXConnection: false, suppressPassword: false);

			Logger.Info(string.Format("Connecting to database ({0}): {1}", mxConn.DestinationType, loggedConnectionString));

			MySqlConnection conn = null;

			DbMutexLock(mxConn);

			try
			{
				conn = new MySqlConnection(connectionString);
				try
				{
					conn.Open();
					Logger.Info("Success! MySql Server version: " + conn.ServerVersion);
					AfterConnectionEstablished(conn);
				}
				catch (Exception ex)
				{
					ErrorMessage = string.Format("Error connecting to the database server [{0}]:\r\n{1}", mxConn.MySqlHostFinal, ex.Message);
					Logger.Error(ErrorMessage);
					return null;
				}
			}
			finally
			{
				DbMutexRelease(mxConn);
			}

			return conn;
		}

		bool DbConnect()
		{
			// Exceptions from opening the connection become a false result, with ErrorMessage
			// prefixed by ConnectionErrorMessage; the test connection is disposed either way.
			try
			{
				using (MySqlConnection conn = CreateOpenedConnection())
				{
					if (!CheckDbVersion(conn))
					{
						ErrorMessage = string.Format("DB version [{0}] is not compatible", DbVersion);
						Logger.Warning(ErrorMessage);
						return false;
					}
				}
			}
			catch (Exception ex)
			{
				ErrorMessage = MxConnection.ConnectionErrorMessage + "\r\n" + ex.Message;
				Logger.Warning(ErrorMessage);
				return false;
			}

			return true;
		}

		void AfterConnectionEstablished(MySqlConnection connection)
		{
			MySqlServerVersion = connection.ServerVersion;
			// When the settings have no time zone, the one reported by MX is copied into them, so
			// later connections reuse it without asking again.
			if (string.IsNullOrEmpty(GD.Instance.AppSettings.TimeZone)) // TimeZone option in GUI is empty: use timezone from MX
				GD.Instance.AppSettings.TimeZone = sManager.TimeZone;
			SetTimeZone(connection, GD.Instance.AppSettings.TimeZone);
		}

		void SetTimeZone(MySqlConnection connection, string timezone)
		{
			MXTimeZone = timezone;
			// EscapeString keeps quotes in the zone name inside the SQL string literal.
			ExecSQL(connection, string.Format("SET @@session.time_zone = '{0}'", MySqlHelper.EscapeString(timezone)));
		}

		public bool TryToConnectUsingCommandLine()
		{
			// Returns false when there is no mxaddress argument, leaving the interactive login to
			// run instead.
			if (!Cyronex.Utils.CommandLineParser.Instance.ParamExists("mxaddress"))
				return false;

			// Set before Connect so its login record says Scheduller. It is cleared only when
			// Connect throws, not when it returns false.
			CommandLineExecution = true;

			Logger.Info("Connecting to MySQL using command line arguments");
			MXConnection connection = MXConnection.FromCommandLineParser(Cyronex.Utils.CommandLineParser.Instance);
			skipMFA = true;
			Logger.Info("skipMFA option enabled");
			try
			{
				return Connect(connection);
			}
			catch (Exception ex)
			{
				Logger.Info("Failed to connect using command line" + ex.Message);
				CommandLineExecution = false;
				return false;
			}
		}

		public string MxVersion { get; private set; }
		public int DbVersion { get; private set; }

		int GetDbVersion(MySqlConnection connection)
		{
			Logger.Trace("Reading DB Version...");
			// The version table also yields collation settings, which are read only to be logged.
			string verQuery = "SELECT version, @@collation_connection, @@collation_database, @@collation_server FROM version";
			// Stays -1 when the table has no rows or version is NULL, which CheckDbVersion then
			// rejects.
			int v = -1;
			string cc = "", cd = "", cs = "";
			using (MySqlCommand cmd = new MySqlCommand(verQuery, connection))
			using (MySqlDataReader dr = cmd.ExecuteReader())
				while (dr.Read())
				{
					if (!dr.IsDBNull(0)) v = dr.GetInt32(0);
					if (!dr.IsDBNull(1)) cc = dr.GetString(1);
					if (!dr.IsDBNull(2)) cd = dr.GetString(2);
					if (dr.IsDBNull(3)) break;
					cs = dr.GetString(3);
					break;
				}
			Logger.Trace(string.Format("DB version: {0}, collation_connection: {1}, collation_database: {2}, collation_server: {3}", v, cc, cd, cs));
			return v;
		}

		public int GetDbVersion(MXConnection mxConn)
		{
			MySqlConnection conn = CreateCustomOpenedConnection(mxConn);
			// Turns the null failure result of CreateCustomOpenedConnection into an exception
			// carrying its ErrorMessage.
			if (conn == null)
				throw new System.Exception(ErrorMessage);

			return GetDbVersion(conn);
		}

		bool CheckDbVersion(MySqlConnection connection)
		{
			Logger.Info("Checking DB Version...");
			DbVersion = GetDbVersion(connection);
			Logger.Info(string.Format("DB version: {0}, Required: {1}", DbVersion, 162));
			// The minimum supported version is 162: 161 fails, 162 passes, and the -1 "unread"
			// value fails.
			return DbVersion >= 162;
		}

		public bool CDRReportAllowed
		{
			get
			{
				bool b = sManager.CDRAllowed;
				if (!b) Logger.Warning("CDR Reports is Not Allowed!");
				return b;
			}
		}
		public bool ICCReportAllowed
		{
			get
			{
				bool b = sManager.ICCAllowed;
				if (!b) Logger.Warning("ICC Reports is Not Allowed!");
				return b;
			}
		}

		public LicenseValidationResult VerifyLicense()
		{
			Logger.Info("Verify License...");
			// Status starts as LicenseError, so every early return leaves a non-verified state.
			LicenseValidationStatus = LicenseValidationResult.LicenseError;
			LicenseValidationMessage = "License not verified";

			// querying fingerprints
			string sqlQuery = "SELECT fingerprint FROM version";
			string dbFingerprint = String.Empty;

			try
			{
				using (MySqlConnection connection = CreateMXOpenedConnection())
				{
					if (connection == null)
					{
						LicenseValidationMessage = this.ErrorMessage;
						Logger.Warning("License verification error: " + LicenseValidationMessage);
						LicenseValidationStatus = LicenseValidationResult.DatabaseError;
						return LicenseValidationStatus;
					}

					object result = new MySqlCommand(sqlQuery, connection).ExecuteScalar();
					// Anything but a string, such as DBNull for a NULL fingerprint or null for no
					// row, is treated as a license error rather than a database error.
					if (result is string)
						dbFingerprint = (string)result;
					else
					{
						LicenseValidationMessage = "Fingerprint is null or incorrect";
						Logger.Warning("License verification error: " + LicenseValidationMessage);
						LicenseValidationStatus = LicenseValidationResult.LicenseError;
						return LicenseValidationStatus;
					}
				}
			}
			catch (System.Exception ex)
			{
				LicenseValidationMessage = "Error querying fingerprint from MX database!";
				Logger.Warning("License verification error: " + LicenseValidationMessage + "\r\n" + ex.Message);
				LicenseValidationStatus = LicenseValidationResult.DatabaseError;
				return LicenseValidationStatus;
			}

			// The fingerprint read from MX is judged by the loaded library; only its true result
			// makes the status LicenseVerified.
			bool result2 = sManager.VerifyLicense(dbFingerprint);

			if (result2)
			{
				LicenseValidationMessage = "License verified";
				Logger.Info(LicenseValidationMessage);
			}
			else
			{
				LicenseValidationMessage = "Your Software License is not valid!";
				Logger.Warning("License verification error: " + LicenseValidationMessage);
			}

			LicenseValidationStatus = result2 ? LicenseValidationResult.LicenseVerified : LicenseValidationResult.LicenseError;
			return LicenseValidationStatus;
		}

		public int ExecSQL(MySqlConnection connection, string sql)
		{
			Logger.Info("SQL Query: " + sql);
			// Returns the affected-row count from ExecuteNonQuery. This path does not apply
			// CommandTimeout, so the driver default holds.
			return new MySqlCommand(sql, connection).ExecuteNonQuery();
		}

		public DataTable ExecuteQuery(string query, MySqlConnection connection = null)
		{
			// The lock is taken before any connection is created and held across the fill. It
			// relies on Mutex re-entrancy when CreateOpenedConnection locks again.
			GD.Instance.ConnectionManager.DbMutexLock(GD.Instance.ConnectionManager.MxConnection);

			// A connection this method opened is disposed here; one passed in by the caller is
			// left open for the caller.
			bool ownConnection = connection == null;

			DataTable dataTable;

			try
			{
				if (ownConnection)
					connection = CreateOpenedConnection();

				MySqlCommand cmd = new MySqlCommand(query, connection);
				cmd.CommandTimeout = GD.Instance.ConnectionManager.CommandTimeout;
				MySqlDataAdapter adp = new MySqlDataAdapter(cmd);
				dataTable = new DataTable();
				adp.Fill(dataTable);
			}
			finally
			{
				if (ownConnection && connection != null)
					connection.Dispose();
				GD.Instance.ConnectionManager.DbMutexRelease(GD.Instance.ConnectionManager.MxConnection);
			}

			// Runs after the lock is released, since it works only on the in-memory table.
			DataTableUtils.AdjustStringEncoding(dataTable);
			return dataTable;
		}

		public delegate void OnUpdateLoginProgress(string message);

		public void Dispose()
		{
			// The mutex should not be held by any thread at this point, since disposing it does
			// not release ownership.
			dbMutex.Dispose();
			sManager.Dispose();

			GC.SuppressFinalize(this);
		}
	}
}
