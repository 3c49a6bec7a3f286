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
  }
}
