/*
 * Checks two helpers against real backends: DbSettingsReader against the test MySQL database, and
 * RegistryUtils against the current user's registry hive. The reader's third argument decides
 * where rows go. With "settings" they land in a DataTable in Settings, and with "calls" they
 * become typed records in Calls; the other property stays null.
 */
using System;
using System.Linq;
using Cyronex.Utils.DbUtils;
using Cyronex.Win32;
using Microsoft.Win32;
using Xunit;

namespace MXreport.Tests
{
  public class DbSettingsReaderTests
  {
    [Fact]
    public void SettingsReadsATableAndCallsReadsColumnsByPosition()
    {
      using (var settings = new DbSettingsReader("SELECT version, fingerprint FROM version", TestDb.ConnectionString, "settings"))
      {
        // The first row of the version table is expected to hold 170, which Convert.ToInt32 takes
        // whatever numeric type the driver returns.
        Assert.Equal(170, Convert.ToInt32(settings.Settings.Rows[0]["version"]));
        Assert.Null(settings.Calls);
      }
      // The selected columns are unnamed expressions, so the "calls" mapping must read them by
      // position: TIME, then DATETIME, duration, first and second group name. The SQL NULL in the
      // fifth column must come back as an empty string.
      string sql = "SELECT CAST('09:30:00' AS TIME), CAST('2026-01-02 09:30:00' AS DATETIME), 42, 'Sales', NULL";
      using (var calls = new DbSettingsReader(sql, TestDb.ConnectionString, "calls"))
      {
        var call = calls.Calls.Single();
        Assert.Equal(new TimeSpan(9, 30, 0), call.CallHour);
        Assert.Equal(new DateTime(2026, 1, 2, 9, 30, 0), call.CallDateTime);
        Assert.Equal(42, call.Duration);
        Assert.Equal("Sales", call.Group1Name);
        Assert.Equal("", call.Group2Name);
        Assert.Null(calls.Settings);
      }
    }
  }

  public class RegistryUtilsTests
  {
    [Fact]
    public void WrittenValueIsReadBackAndMissingKeyGivesTheDefault()
    {
      // A fresh GUID in the key path means a value left by an earlier run cannot answer the reads.
      string path = @"Software\MXreportTests\" + Guid.NewGuid().ToString("N");
      RegistryUtils.WriteToRegistry(Registry.CurrentUser, path, "Answer", "42");
      Assert.Equal("42", RegistryUtils.ReadFromRegistry(Registry.CurrentUser, path, "Answer", "none"));
      // The key exists but the value name does not, and that case must also yield the default
      // passed in.
      Assert.Equal("none", RegistryUtils.ReadFromRegistry(Registry.CurrentUser, path, "Missing", "none"));
    }
  }
}
