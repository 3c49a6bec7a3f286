// Stands in for the MX's interface library MXreport2MX: the answers of the MX named in mx.conf (next to
// this assembly). Password login only (no SSO); the tunnel checks the MX login and leaves the database to
// the connection's external-archive settings; the licence is always refused; the activity log is a local file.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MXreport2MX
{
    public static class Api
    {
        static Dictionary<string, string> conf;

        public static int ApiVersion => 1;
        public static string ErrorMessage { get; private set; } = "";
        public static int AuthMethod => 0;
        public static string SsoUrl => "";
        public static string SsoToken => "";
        public static int SsoTokenLifetime => 0;
        public static bool MySqlProxySupported => true;
        public static string MxVersion => conf["version"];
        public static string TimeZone => conf["timezone"];
        public static bool CDRAllowed => false;
        public static bool ICCAllowed => false;

        public static bool Init(string mxAddress, string user)
        {
            // CodeBase: the file loaded, not a shadow copy.
            string file = Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(Api).Assembly.CodeBase).LocalPath), "mx.conf");
            conf = File.ReadAllLines(file).Where(l => l.Contains("=") && !l.StartsWith("#"))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
            ErrorMessage = mxAddress == conf["address"] ? "" : "No answer from MX " + mxAddress;
            return ErrorMessage == "";
        }

        /// <summary>0 = up, 1 = login failed (SecurityManager.ProxyResult).</summary>
        public static int MySqlProxyUp(string pipeName, string user, string password)
            => user == conf["user"] && password == conf["password"] ? 0 : 1;

        public static void MySqlProxyDown() { }

        public static bool VerifyLicense(string dbFingerprint) => false;

        public static void log_mxreport(string message, string duration, int code)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(conf["log"]));
            File.AppendAllText(conf["log"], $"{System.DateTime.Now:s}\t{message}\t{duration}\t{code}\n");
        }
    }
}
