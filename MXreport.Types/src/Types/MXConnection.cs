/*
 * Describes one saved connection target and builds the MySQL connection string for it.
 * UseExternalArchive picks between two paths. When false, the connection goes to the MX over a
 * named pipe on localhost. When true, it goes over a regular connection to the external archive
 * host given by the MySql* properties. ToXElement and FromXElement round-trip a connection through
 * an "item" element, and Clone reuses that pair. The other factories build instances from
 * command-line values or plain arguments.
 */
using System;
using System.IO.Pipes;
using System.Xml.Linq;

using MySql.Data.MySqlClient;
using Cyronex.Utils;

namespace MXreport.Types
{
    public class MXConnection
    {
        //
        // Internal MXConnection stable Id. This guarantees that if saved connection info is edited and saved,
        // we still retain the connection id and all session tokens, avoiding re-prompting user for password.
        //
        private string connectionId;
        /// <summary>
        /// The first read of an empty id creates and keeps a new GUID, so a connection has an id
        /// from the first time it is asked for.
        /// </summary>
        public string ConnectionId { get
            {
                if(string.IsNullOrEmpty(connectionId))
                    connectionId = Guid.NewGuid().ToString();
                return connectionId;
            }
            set { connectionId = value; } }

        // Excludes connectionId from the compare.
        public bool Equals(MXConnection mxConn)
        {
            // Passwords are not compared, so two entries differing only in password count as
            // equal.
            if (MXAddress != mxConn.MXAddress
            ||  MXUser != mxConn.MXUser
            ||  UseExternalArchive != mxConn.UseExternalArchive)
                return false;

            // Without an archive, the MySql* fields are ignored, since no connection path uses
            // them.
            if (!UseExternalArchive)
                return true;

            return MySqlHost == mxConn.MySqlHost
                && MySqlPort == mxConn.MySqlPort
                && MySqlUser == mxConn.MySqlUser
                && MySqlDb   == mxConn.MySqlDb;
        }


        /// <summary>
        /// Example: user "admin", address "mxhost", archive on with database "cdrdb", host "arch"
        /// and port 3306 give "admin@mxhost / cdrdb@arch:3306".
        /// </summary>
        public override string ToString()
        {
            string ret = MXUser + "@" + MXAddress;
            if (UseExternalArchive)
                ret += " / " + MySqlDb + "@" + MySqlHost + ":" + MySqlPort;
            return ret;
        }
        /// <summary>
        /// Adds the MySQL user, destination and auth type; with no archive, "admin@mxhost - MX
        /// (Secure)".
        /// </summary>
        public string ToStringExt()
        {
            string ret = MXUser + "@" + MXAddress;
            if (UseExternalArchive)
                ret += " / " + MySqlUser + "@" + MySqlHost + ":" + MySqlPort + " (" + MySqlDb+")";
            return ret + " - "+DestinationType+" ("+AuthType+")";
        }

        public string ErrorMessage { get; private set; }


        public string MXAddress  { get; set; }
        public string MXUser     { get; set; }
        public string MXPassword { get; set; }

        public bool UseExternalArchive { get; set; }

        /// <summary>
        /// True exactly when GetMySqlConnectionString would take the pipe branch with its default
        /// argument.
        /// </summary>
        public bool IsDbConnectionSecured   => !UseExternalArchive;

        public string MySqlHost     { get; set; }
        public uint   MySqlPort     { get; set; }
        public string MySqlUser     { get; set; }
        public string MySqlPassword { get; set; }
        public string MySqlDb       { get; set; }

        public string PipeName      { get; set; } // Provided when connecting to secured database

        /// <summary>
        /// The host that connection errors are reported against; without an archive it is the MX
        /// address.
        /// </summary>
        public string MySqlHostFinal => UseExternalArchive ? MySqlHost : MXAddress;
        public string DestinationType => !UseExternalArchive ? "MX" : "MXarchive";
        public string AuthType => "Secure"; // No security level setting for this app - always Secure
        public string ConnectionErrorMessage => $"Error connecting to the {DestinationType}: {MySqlHostFinal}";
        public string ConnectionErrorMessageMX => $"Error connecting to the MX: {MXAddress}";
        public string ConnectionErrorMessageArchive => $"Error connecting to the MXarchive CDR DB: {MySqlHost}";

        public MXConnection()
        {
            // Defaults used when the archive fields are never set; FromXElement and FromParameters
            // keep them when the archive is off.
            MySqlPort = 3306;

            // this saves user pressing these tiny buttons over and over on the password screen (since the flow is the same on every startup)
            MySqlUser = "cdr_reader";
            MySqlDb = "cdrdb";
        }

        public string GetMySqlConnectionString(bool getDirectMXConnection = false, bool suppressPassword = false)
        {
            // Only an archive connection that is not asked to be direct gets the regular host/port
            // string; all other cases, including any call with getDirectMXConnection true, use the
            // pipe.
            if (UseExternalArchive && !getDirectMXConnection)
                return GetMySqlConnectionStringRegular(getDirectMXConnection, suppressPassword);
            
            return GetMySqlConnectionStringSecure(PipeName, suppressPassword);
        }

        private string GetMySqlConnectionStringRegular(bool getMXConnection, bool suppressPassword)
        {
            MySqlConnectionStringBuilder mySqlConnectionStringBuilder = new MySqlConnectionStringBuilder();
            if (getMXConnection)
            {
                // MX unsecured connection always assumes these parameters
                mySqlConnectionStringBuilder.Server = MXAddress;
                mySqlConnectionStringBuilder.Database = "cdrdb";
                mySqlConnectionStringBuilder.Port = 3306;
                mySqlConnectionStringBuilder.UserID = MXUser;
                mySqlConnectionStringBuilder.Password = MXPassword;
            }
            else
            {
                // Each field follows UseExternalArchive, falling back to the MX address and
                // credentials with database "cdrdb" and port 3306.
                mySqlConnectionStringBuilder.Server = UseExternalArchive ? MySqlHost : MXAddress;
                mySqlConnectionStringBuilder.Database = UseExternalArchive ? MySqlDb : "cdrdb";
                mySqlConnectionStringBuilder.Port = UseExternalArchive ? MySqlPort : 3306;
                mySqlConnectionStringBuilder.UserID = UseExternalArchive ? MySqlUser : MXUser;
                mySqlConnectionStringBuilder.Password = UseExternalArchive ? MySqlPassword : MXPassword;
            }

            mySqlConnectionStringBuilder.CharacterSet = "utf8";
            mySqlConnectionStringBuilder.ConnectionTimeout = 60;

            // When set, the returned string carries no Password key at all.
            if (suppressPassword)
                mySqlConnectionStringBuilder.Remove("Password");

            return mySqlConnectionStringBuilder.ConnectionString;
        }


        // IMPORTANT! - MX certificates are certified for "localhost" only - NEVER change that.
        private string GetMySqlConnectionStringSecure(string pipeName, bool suppressPassword)
        {
            MySqlConnectionStringBuilder mySqlConnectionStringBuilder = new MySqlConnectionStringBuilder();
            mySqlConnectionStringBuilder.Server = "localhost";
            mySqlConnectionStringBuilder.Database = "cdrdb";
            // PipeName must already be set; the pipe carries the connection in place of a host and
            // port.
            mySqlConnectionStringBuilder.PipeName = pipeName;
            mySqlConnectionStringBuilder.ConnectionProtocol = MySqlConnectionProtocol.Pipe;

            mySqlConnectionStringBuilder.UserID = "build";
            mySqlConnectionStringBuilder.Password = "<db-password>";
            mySqlConnectionStringBuilder.ConnectionTimeout = 60;
            mySqlConnectionStringBuilder.CharacterSet = "utf8";

            if (suppressPassword)
                mySqlConnectionStringBuilder.Remove("Password");

            return mySqlConnectionStringBuilder.ConnectionString;
        }


        public MXConnection Clone()
        {
            // Goes through XML, so the copy keeps the id (reading ConnectionId also creates one on
            // the original if it was empty). It drops PipeName and ErrorMessage, and when the
            // archive is off its MySql* fields reset to the constructor defaults.
            return FromXElement(this.ToXElement());
        }


        public static MXConnection FromXElement(XElement x)
        {
            MXConnection c = new MXConnection();

            // Assigned to the field so an empty attribute leaves the id unset until ConnectionId
            // is next read.
            c.connectionId  = XmlUtils.SafeAttribute(x, "connectionId");
            c.MXAddress     = XmlUtils.SafeAttribute(x, "address");
            c.MXUser        = XmlUtils.SafeAttribute(x, "login");
            c.MXPassword    = XmlUtils.SafeAttribute(x, "password");

            c.UseExternalArchive= XmlUtils.SafeAttributeBool(x, "useExternalArchive");
            if (c.UseExternalArchive)
            {
                c.MySqlHost     = XmlUtils.SafeAttribute(x, "mysqlHost");
                c.MySqlPort     = (uint)XmlUtils.SafeAttributeInt(x, "mysqlPort");
                c.MySqlUser     = XmlUtils.SafeAttribute(x, "mysqlUser");
                c.MySqlPassword = XmlUtils.SafeAttribute(x, "mysqlPassword");
                c.MySqlDb       = XmlUtils.SafeAttribute(x, "mysqlDb");

                // Empty archive credentials fall back to the MX login and password.
                if (string.IsNullOrEmpty(c.MySqlUser))
                    c.MySqlUser = c.MXUser;
                if (string.IsNullOrEmpty(c.MySqlPassword))
                    c.MySqlPassword = c.MXPassword;
            }

            return c;
        }


        public XElement ToXElement()
        {
            XElement x = new XElement("item");

            x.SetAttributeValue("connectionId", ConnectionId);
            x.SetAttributeValue("address", MXAddress);
            x.SetAttributeValue("login", MXUser);
            x.SetAttributeValue("password", MXPassword);

            // Archive attributes are written only when the archive is on, matching what
            // FromXElement reads back.
            x.SetAttributeValue("useExternalArchive", UseExternalArchive);
            if (UseExternalArchive)
            {
                x.SetAttributeValue("mysqlHost", MySqlHost);
                x.SetAttributeValue("mysqlPort", MySqlPort);
                x.SetAttributeValue("mysqlUser", MySqlUser);
                x.SetAttributeValue("mysqlPassword", MySqlPassword);
                x.SetAttributeValue("mysqlDb", MySqlDb);
            }

            return x;
        }


        public static MXConnection FromCommandLineParser(CommandLineParser cmdParser)
        {
            MXConnection c = new MXConnection();

            c.MXAddress     = cmdParser.GetValue(CommandLineHelper.ParamNames.MXAddress);
            c.MXUser        = cmdParser.GetValue(CommandLineHelper.ParamNames.MXUser);
            c.MXPassword    = cmdParser.GetValue(CommandLineHelper.ParamNames.MXPassword);

            // The archive is enabled by the flag's presence alone, without any value.
            c.UseExternalArchive= cmdParser.ParamExists(CommandLineHelper.ParamNames.UseExternalArchive);
            if (c.UseExternalArchive)
            {
                c.MySqlHost     = cmdParser.GetValue(CommandLineHelper.ParamNames.MySqlHost);
                // Convert.ToUInt32 throws FormatException on non-numeric text and gives 0 for
                // null.
                c.MySqlPort     = Convert.ToUInt32(cmdParser.GetValue(CommandLineHelper.ParamNames.MySqlPort));
                // Unlike FromXElement, empty archive credentials are kept here and not replaced by
                // the MX ones.
                c.MySqlUser     = cmdParser.GetValue(CommandLineHelper.ParamNames.MySqlUser);
                c.MySqlPassword = cmdParser.GetValue(CommandLineHelper.ParamNames.MySqlPassword);
                c.MySqlDb       = cmdParser.GetValue(CommandLineHelper.ParamNames.MySqlDatabase);
            }

            return c;
        }

        public static MXConnection FromParameters(string mxAddress, string mxLogin, string mxPassword,
            bool useSecureConnection, bool useExternalArchive, string mySqlHost, uint mySqlPort,
            string mySqlLogin, string mySqlPassword, string mySqlDb)
        {
            MXConnection c = new MXConnection();

            c.MXAddress = mxAddress;

            c.MXUser = mxLogin;
            c.MXPassword = mxPassword;

            c.UseExternalArchive = useExternalArchive;

            // Archive arguments are ignored when the archive is off, leaving the constructor
            // defaults.
            if (c.UseExternalArchive)
            {
                c.MySqlHost = mySqlHost;
                c.MySqlPort = mySqlPort;
                c.MySqlUser = mySqlLogin;
                c.MySqlPassword = mySqlPassword;
                c.MySqlDb = mySqlDb;
            }

            return c;
        }
    }
}
