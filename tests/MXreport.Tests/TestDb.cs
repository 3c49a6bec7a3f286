using System.Linq;
using MySql.Data.MySqlClient;

namespace MXreport.Tests
{
  /// <summary>
  /// The test MariaDB that stubs/db/start.sh starts on this machine.
  /// </summary>
  public static class TestDb
  {
    public static string Host => System.Environment.GetEnvironmentVariable("MXREPORT_DB_HOST") ?? "127.0.0.1";
    public static uint Port => uint.Parse(System.Environment.GetEnvironmentVariable("MXREPORT_DB_PORT") ?? "3306");
    public const string User = "cdr_reader";
    public const string Password = "cdr_reader";
    public const string Database = "cdrdb";

    public static string ConnectionString => new MySqlConnectionStringBuilder
    {
      Server = Host, Port = Port, UserID = User, Password = Password, Database = Database,
      CharacterSet = "utf8", SslMode = MySqlSslMode.None
    }.ConnectionString;

    /// <summary>The values of the given columns, row by row, as text.</summary>
    public static string[][] Rows(System.Data.DataTable t, params string[] columns) =>
      t.Rows.Cast<System.Data.DataRow>().Select(r => columns.Select(c => r[c].ToString()).ToArray()).ToArray();

    /// <summary>
    /// The state after a login to the MX stand-in with this database as the external archive, as a
    /// command-line run logs in (without the one-time code): the login is refused at the licence
    /// check, after the connection is set up.
    /// </summary>
    public static void LogInToMxStandIn()
    {
      var mx = System.IO.File.ReadAllLines(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "mx.conf"))
        .Where(l => l.Contains("=") && !l.StartsWith("#")).ToDictionary(l => l.Split('=')[0], l => l.Substring(l.IndexOf('=') + 1));
      MXreport.GD.Instance.ConnectionManager.skipMFA = true;
      MXreport.GD.Instance.ConnectionManager.Connect(MXreport.Types.MXConnection.FromParameters(mx["address"], mx["user"], mx["password"],
        true, true, Host, Port, User, Password, Database));
    }
  }
}
