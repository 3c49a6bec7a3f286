/*
 * Runs one SQL query against MySQL inside the constructor and keeps the result, either as a
 * DataTable in Settings or as a list of Calldata rows in Calls, depending on the operation string.
 * The constructor opens a connection, dispatches to getSettings or getCalls, then closes and
 * disposes the connection, so results are ready once construction returns. Any operation other
 * than exactly "settings" or "calls" runs no query and leaves both properties null.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using Cyronex.Utils.Logger;

namespace Cyronex.Utils.DbUtils {
  public class DbSettingsReader : IDisposable {
    public DataTable Settings { get; private set; }
    public List<Calldata> Calls { get; private set; }
    private MySqlConnection connection;
    private bool disposed;

    public DbSettingsReader(string sql, string connectionString, string operation) {
      Logger.Logger.Info("reading strings from DB. sql = " + sql);

      if(connection == null) {
        connection = new MySqlConnection(connectionString);
        connection.Open();
      }

      switch(operation) {
        case "settings":
          getSettings(sql);
          break;
        case "calls":
          getCalls(sql);
          break;
      }

      connection.Close();
      connection.Dispose();
    }

    private void getSettings(string sql) {
      using(var cmd = new MySqlCommand(sql, connection)) {
        using(var adapter = new MySqlDataAdapter(cmd)) {
          var source = new DataTable();

          adapter.Fill(source);
          // String columns are passed through DataTableUtils.AdjustStringEncoding before the table
          // is exposed through Settings.
          DataTableUtils.AdjustStringEncoding(source);

          Logger.Logger.Info("Records: " + source.Rows.Count.ToString());

          Settings = source;
        }
      }
    }

    private void getCalls(string sql) {
      Calls = new List<Calldata>();

      using(var cmd = new MySqlCommand(sql, connection)) {
        using(var dr = cmd.ExecuteReader()) {
          while(dr.Read()) {
            // Columns are read by position: 0 is the call hour, 1 the call date-time, 2 the
            // duration, and 3 and 4 the two group names; a NULL column keeps its default
            // (DateTime.MinValue, TimeSpan.Zero, 0 or an empty string), so every row still yields
            // a Calldata.
            var calldatetime = new DateTime();
            var callhour = new TimeSpan();
            var duration = 0;
            var g1 = "";
            var g2 = "";

            if(!dr.IsDBNull(1))
              calldatetime = dr.GetDateTime(1);
            if(!dr.IsDBNull(0))
              callhour = dr.GetTimeSpan(0);
            if(!dr.IsDBNull(2))
              duration = dr.GetInt32(2);
            if(!dr.IsDBNull(3))
              g1 = dr.GetString(3);
            if(!dr.IsDBNull(4))
              g2 = dr.GetString(4);

            Calls.Add(new Calldata(calldatetime, callhour, duration, g1, g2));
          }
        }
      }
    }

    protected virtual void Dispose(bool disposing) {
      // The disposed flag means repeated Dispose calls clear state only once.
      if(!disposed) {
        Settings = null;
        Calls = null;
        connection.Dispose();
      }

      disposed = true;
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Immutable per-row value whose get-only properties are set once by the constructor.
    /// </summary>
    public struct Calldata {
      public TimeSpan CallHour { get; }
      public DateTime CallDateTime { get; }
      public int Duration { get; }
      public string Group1Name { get; }
      public string Group2Name { get; }

      public Calldata(DateTime calldatetime, TimeSpan callhour, int duration, string g1, string g2) {
        CallDateTime = calldatetime;
        CallHour = callhour;
        Duration = duration;
        Group1Name = g1;
        Group2Name = g2;
      }
    }
  }
}
