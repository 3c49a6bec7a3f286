using System;
using Cyronex.Utils;
using Xunit;

namespace MXreport.Tests
{
  public class TimeZoneManagerTests
  {
    [Fact]
    public void DatabaseZoneNamesMapToWindowsZonesAndBack()
    {
      // Needs the Windows-named zone files of stubs/tz/windows-zones.sh.
      TimeZoneInfo eastern = TimeZoneManager.GetWindowsTimeZone("America/New_York");
      Assert.Equal("Eastern Standard Time", eastern.Id);
      Assert.Equal(TimeSpan.FromHours(-5), eastern.BaseUtcOffset);
      Assert.Equal("UTC", TimeZoneManager.GetWindowsTimeZone("GMT").Id);
      Assert.Same(TimeZoneInfo.Local, TimeZoneManager.GetWindowsTimeZone("Nowhere/Atlantis"));
      // The machine's zone comes back from its database name ("" when its id is not a Windows
      // id, as under Mono on Linux, which also falls back to the local zone).
      Assert.Equal(TimeZoneInfo.Local.Id, TimeZoneManager.GetWindowsTimeZone(TimeZoneManager.GetCurrentTimezone()).Id);
    }
  }

  public class CommandLineParserTests
  {
    [Fact]
    public void ParsesTheArgumentFormsTheSchedulerWrites()
    {
      var p = new CommandLineParser();
      Assert.True(p.Parse(new[] { "--new_instance", "--output:\"/tmp/Task - 2024-01-02 at 10 00 00\"",
                                  "--conditions:\"<report path=\\\"a.zrt\\\" />\"", "--globaldatefilter:LastWeek", "--Port:3307" }));
      Assert.True(p.ParamExists("new_instance"));
      Assert.Null(p.GetValue("new_instance"));
      Assert.Equal("/tmp/Task - 2024-01-02 at 10 00 00", p.GetValue("output"));
      Assert.Equal("<report path=\"a.zrt\" />", p.GetValue("conditions"));
      Assert.Equal("LastWeek", p.GetValue("GlobalDateFilter"));
      Assert.Equal("3307", p.GetValue("port"));
      Assert.False(p.ParamExists("overwrite"));
      Assert.False(p.Parse(new[] { "report.zrt" }));
    }
  }
}
