using System.ComponentModel;
using System.Data;
using MySql.Data.MySqlClient;

namespace Cyronex.Utils.DbUtils
{
  /// <summary>
  /// Runs one query in the background (RunWorkerAsync) and keeps the result in Table; Object
  /// carries the caller's tag to the completion handler.
  /// </summary>
  public class DbStringsReader : BackgroundWorker
  {
    private readonly string sql;
    private readonly string connectionString;

    public object Object { get; }
    public DataTable Table { get; private set; }

    public DbStringsReader(string sql, string connectionString, object tag)
    {
      this.sql = sql;
      this.connectionString = connectionString;
      Object = tag;
    }

    protected override void OnDoWork(DoWorkEventArgs e)
    {
      Logger.Logger.Info("reading strings from DB. sql = " + sql);
      using (var adapter = new MySqlDataAdapter(sql, connectionString))
      {
        var table = new DataTable();
        adapter.Fill(table);
        DataTableUtils.AdjustStringEncoding(table);
        Table = table;
      }
      base.OnDoWork(e);
    }
  }
}
