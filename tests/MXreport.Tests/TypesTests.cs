/*
 * Tests the types that need no scheduler window: configuration upgrade and password encryption,
 * next run times of triggers, and MX connections from parameters, XML and the command line. They
 * also cover the report store following files on disk, custom report parameters parsed and written
 * back, relative date intervals, report definitions that pick their SQL by database version, and
 * the reference pick list. Files go to fresh temp folders from TypesTestFiles, and some tests
 * reach the test database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Cyronex.Utils;
using MXreport.Scheduler;
using MXreport.Types;
using MXreport.Types.CustomReportParameter;
using MXreport.Types.CustomReportXmlElements;
using MXreport.UI.TemplateElements;
using MXreport.UI.ValueEditors;
using MySql.Data.MySqlClient;
using Xunit;

namespace MXreport.Tests
{
  static class TypesTestFiles
  {
    public static string NewFolder()
    {
      // The Guid in "N" format is 32 hex digits without dashes, so every call gets its own folder;
      // the folders are not deleted afterwards.
      string dir = Path.Combine(Path.GetTempPath(), "mxreport-types-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      return dir;
    }
  }

  public class SchedulerConfigTests
  {
    /// <summary>
    /// A version 1 file with plain passwords and a task that names its connection by its text. The
    /// output list includes an unknown format, and there are two reports: one with a condition and
    /// one custom report with parameters.
    /// </summary>
    const string OldConfig = @"<config version=""1"">
  <connections><item connectionId=""c1"" address=""mx1"" login=""admin"" password=""mxsecret"" useExternalArchive=""true"" mysqlHost=""arch"" mysqlPort=""3307"" mysqlUser=""rd"" mysqlPassword=""dbsecret"" mysqlDb=""cdrdb""/></connections>
  <ftpServers><ftpServer id=""7"" host=""ftp.example"" login=""u"" password=""ftpsecret"" path=""in"" usePassive=""true""/></ftpServers>
  <networkFolders><networkFolder id=""3"" path=""\\srv\share"" useAuth=""true"" login=""n"" password=""netsecret""/></networkFolders>
  <tasks>
    <task name=""Nightly"" active=""true"" connection=""admin@mx1 / cdrdb@arch:3307"" duration=""Weekly"" dayOfWeek=""Friday"" time=""06:30:00"" output=""Pdf,Bogus,Html"" localStoragePath=""/tmp"" emails="""" ftpServerId=""7"" networkFolderId=""3"">
      <report id=""8f0c7a52-4d5e-4b8a-9a43-0c1f2a3b4c5d"" path=""/r/calls.zrt""><condition element=""EXTENSION"" operator=""oneOf""><value>201</value><value>202</value></condition></report>
      <report id=""9f0c7a52-4d5e-4b8a-9a43-0c1f2a3b4c5d"" path=""/r/MXAdmin/presence.frx""><ParamsFakeNode><Params><Param Name=""ReportDateSpan"" Type=""DateSpan"" Caption=""Date"" Value=""LastWeek"" Display=""true""/></Params></ParamsFakeNode></report>
    </task>
  </tasks>
  <enableEmail>true</enableEmail>
  <smtp host=""mail"" port=""587"" useAuth=""true"" login=""m"" password=""smtpsecret"" sender=""a@b.c"" enableSSL=""true"" SSLBackCompatibility=""false""/>
</config>";

    /// <summary>
    /// Every plain password in OldConfig; none may remain in the file once it is saved again.
    /// </summary>
    static readonly string[] Secrets = { "mxsecret", "dbsecret", "ftpsecret", "netsecret", "smtpsecret" };

    [Fact]
    public void OldConfigIsBackedUpResavedEncryptedAndLoadsBack()
    {
      string file = Path.Combine(TypesTestFiles.NewFolder(), "Scheduler.xml");
      File.WriteAllText(file, OldConfig);

      // Loading the old file upgrades it. The upgraded config reports version 3, the untouched
      // file is kept with the suffix ".bkp1", and the rewritten file holds the passwords only in
      // encrypted form while the loaded object has them in plain text.
      var upgraded = SchedulerConfig.CreateFromFile(file, TimeZoneInfo.Utc, null);

      Assert.Equal(3, upgraded.Version);
      Assert.Equal(OldConfig, File.ReadAllText(file + ".bkp1"));
      string saved = File.ReadAllText(file);
      Assert.All(Secrets, s => Assert.DoesNotContain(s, saved));
      Assert.Equal("dbsecret", upgraded.MXConnections[0].MySqlPassword);

      var cfg = SchedulerConfig.CreateFromFile(file, TimeZoneInfo.Utc, null);
      // The second load finds the file already at version 3, so no further backup is written.
      Assert.False(File.Exists(file + ".bkp3"));
      Assert.Equal(new[] { "mxsecret", "dbsecret", "ftpsecret", "netsecret", "smtpsecret" },
                   new[] { cfg.MXConnections[0].MXPassword, cfg.MXConnections[0].MySqlPassword, cfg.FtpServers[0].Password,
                           cfg.NetworkFolders[0].Password, cfg.SmtpSettings.Password });
      var task = cfg.Tasks.Single();
      // Version 1 found the connection by its text, version 3 by its id.
      Assert.Same(cfg.MXConnections[0], task.Connection);
      Assert.Same(cfg.FtpServers[0], task.FtpServer);
      Assert.Same(cfg.NetworkFolders[0], task.NetworkFolder);
      // The unknown format in the old output list is dropped, leaving "Pdf,Html".
      Assert.Equal("Pdf,Html", task.OutputFormatsAsString());
      Assert.Equal(new[] { "201", "202" }, task.Reports[0].Conditions.FindByElement("EXTENSION", 0).Values);
      // Index 1 finds nothing because the report has only one condition on EXTENSION.
      Assert.Null(task.Reports[0].Conditions.FindByElement("EXTENSION", 1));
      // The report with parameters is a custom report, and its date span is read back as the
      // interval last week.
      Assert.True(task.Reports[1].IsCustomReport);
      var span = (DateSpanParameter)task.Reports[1].CustomReportParameters.Parameters["ReportDateSpan"];
      Assert.Equal(DateInterval.LastWeek, span.Interval);
      Assert.Same(task, cfg.FindTaskWithFtp(cfg.FtpServers[0]));
      Assert.Equal(587u, cfg.SmtpSettings.Port);
    }

    [Fact]
    public void ANewTaskWithoutConnectionOrEmailsIsSavedAndLoadsBack()
    {
      string file = Path.Combine(TypesTestFiles.NewFolder(), "Scheduler.xml");
      File.WriteAllText(file, OldConfig);
      var cfg = SchedulerConfig.CreateFromFile(file, TimeZoneInfo.Utc, null);
      // The new task has no connection and no emails, and the saved file must still load with both
      // of them.
      cfg.Tasks.Add(new Task("New task", TimeZoneInfo.Utc, null));

      cfg.Save();

      var task = SchedulerConfig.CreateFromFile(file, TimeZoneInfo.Utc, null).Tasks.Single(t => t.Name == "New task");
      Assert.Null(task.Connection);
      Assert.Equal("", task.Emails);
    }
  }

  public class TaskScheduleTests
  {
    /// <summary>
    /// Builds a task that fires at 21:00 and returns its next run from start; the day of week and
    /// day of month are used only by the matching trigger.
    /// </summary>
    static DateTime Next(TriggerPeriodicity trigger, DateTime start, DayOfWeek day = DayOfWeek.Sunday, DayOfMonth dayOfMonth = DayOfMonth.Day1)
    {
      var t = new Task() { TriggerPeriodicity = trigger, DayOfWeek = day, DayOfMonth = dayOfMonth, Time = new TimeSpan(21, 0, 0) };
      return t.GetNextExecutionTime(start);
    }

    [Fact]
    public void NextRunOfDailyWeeklyAndMonthlyTriggers()
    {
      // 2024-03-05 is a Tuesday.
      Assert.Equal(new DateTime(2024, 3, 5, 21, 0, 0), Next(TriggerPeriodicity.Daily, new DateTime(2024, 3, 5, 21, 0, 0)));
      Assert.Equal(new DateTime(2024, 3, 6, 21, 0, 0), Next(TriggerPeriodicity.Daily, new DateTime(2024, 3, 5, 21, 30, 0)));
      // On Tuesday morning a Friday trigger runs that same week, and on Tuesday at 22:00 a Tuesday
      // trigger waits a full week.
      Assert.Equal(new DateTime(2024, 3, 8, 21, 0, 0), Next(TriggerPeriodicity.Weekly, new DateTime(2024, 3, 5, 10, 0, 0), DayOfWeek.Friday));
      Assert.Equal(new DateTime(2024, 3, 12, 21, 0, 0), Next(TriggerPeriodicity.Weekly, new DateTime(2024, 3, 5, 22, 0, 0), DayOfWeek.Tuesday));
      // Day 31 from April, which has 30 days, moves on to 31 May instead of taking the last day of
      // April. The last-day option in a leap-year February gives the 29th.
      Assert.Equal(new DateTime(2024, 5, 31, 21, 0, 0), Next(TriggerPeriodicity.Monthly, new DateTime(2024, 4, 10, 8, 0, 0), dayOfMonth: DayOfMonth.Day31));
      Assert.Equal(new DateTime(2024, 2, 29, 21, 0, 0), Next(TriggerPeriodicity.Monthly, new DateTime(2024, 2, 10, 8, 0, 0), dayOfMonth: DayOfMonth.LastDayOfMonth));
    }
  }

  public class MXConnectionTests
  {
    [Fact]
    public void ArchiveConnectionReachesTheDatabaseAndRoundTripsThroughXml()
    {
      var c = MXConnection.FromParameters("mx1", "admin", "mxpw", true, true, TestDb.Host, TestDb.Port, TestDb.User, TestDb.Password, TestDb.Database);
      // SslMode=None is appended because the test database is reached without SSL, as TestDb's own
      // connection string also sets.
      using (var db = new MySqlConnection(c.GetMySqlConnectionString() + ";SslMode=None"))
      {
        db.Open();
        Assert.Equal(170, Convert.ToInt32(new MySqlCommand("SELECT version FROM version", db).ExecuteScalar()));
      }
      // The string built with (false, true) holds no password text, whatever its case.
      Assert.DoesNotContain("password", c.GetMySqlConnectionString(false, true), StringComparison.OrdinalIgnoreCase);

      // The clone compares equal and keeps the same connection id and connection string.
      var copy = c.Clone();
      Assert.True(copy.Equals(c));
      Assert.Equal(c.ConnectionId, copy.ConnectionId);
      Assert.Equal(c.GetMySqlConnectionString(), copy.GetMySqlConnectionString());

      // Empty archive credentials fall back to the MX login; without the archive its settings are not kept.
      var x = c.ToXElement();
      x.SetAttributeValue("mysqlUser", "");
      Assert.Equal("admin", MXConnection.FromXElement(x).MySqlUser);
      x.SetAttributeValue("useExternalArchive", false);
      Assert.Equal("cdr_reader", MXConnection.FromXElement(x).MySqlUser);
    }

    [Fact]
    public void ConnectionFromTheSchedulersCommandLine()
    {
      // Options take the form --name:value, and flags have no value.
      var args = new[] { "--mxaddress:mx1", "--user:admin", "--password:mxpw", "--use_secure", "--use_external",
                         "--server:arch", "--database:cdrdb2", "--port:3307", "--dbuser:rd", "--dbpassword:dbpw" };
      Assert.True(CommandLineParser.Instance.Parse(args));
      var c = MXConnection.FromCommandLineParser(CommandLineParser.Instance);
      // ToString gives "user@address / database@server:port".
      Assert.Equal("admin@mx1 / cdrdb2@arch:3307", c.ToString());
      var b = new MySqlConnectionStringBuilder(c.GetMySqlConnectionString());
      // The port comes out as an unsigned integer, so the expected value is written 3307u.
      Assert.Equal(new object[] { "arch", 3307u, "rd", "dbpw" }, new object[] { b.Server, b.Port, b.UserID, b.Password });
    }
  }

  public class ReportDbTests
  {
    [Fact]
    public void StoreFollowsTheTemplateFilesOnDisk()
    {
      string root = TypesTestFiles.NewFolder();
      Directory.CreateDirectory(Path.Combine(root, "MXAdmin"));
      string zrt = Path.Combine(root, "calls.zrt"), frx = Path.Combine(root, "MXAdmin", "presence.frx"), added = Path.Combine(root, "new.zrt");
      // The files are empty: the store only looks at their names and places.
      File.WriteAllText(zrt, "");
      File.WriteAllText(frx, "");
      File.WriteAllText(Path.Combine(root, "notes.txt"), "");

      var db = ReportDb.Create(root);
      // Only the .zrt and .frx files are listed, including the one in a subfolder; the .txt file
      // is ignored.
      Assert.Equal(new[] { zrt, frx }.OrderBy(p => p), db.Select(i => i.Path).OrderBy(p => p));
      Guid id = db.GetIdByPath(zrt);

      // A store created again on the same folder gives the same id for an unchanged path.
      var reloaded = ReportDb.Create(root);
      Assert.Equal(zrt, reloaded.GetPathById(id));
      File.Delete(frx);
      File.WriteAllText(added, "");
      // Sync returns true when files were added or removed and false when nothing changed since
      // the last sync.
      Assert.True(reloaded.Sync());
      Assert.False(reloaded.Sync());
      Assert.Equal(new[] { zrt, added }.OrderBy(p => p), reloaded.Select(i => i.Path).OrderBy(p => p));
      Assert.Equal(id, reloaded.GetIdByPath(zrt));
      // An unknown id gives an empty string rather than null or an exception.
      Assert.Equal("", reloaded.GetPathById(Guid.NewGuid()));
    }
  }

  public class CustomReportParameterTests
  {
    /// <summary>
    /// One parameter of each type; list values carry the ids, then "#", then the display text.
    /// </summary>
    const string Params = @"<ParamsFakeNode><Params>
  <Param Name=""ReportDateSpan"" Type=""DateSpan"" Caption=""Date"" Value=""Select 2024-01-01 2024-01-31"" Display=""true""/>
  <Param Name=""ReportTimeSpan"" Type=""TimeSpan"" Value=""Select 08:00:00 17:30:00""/>
  <Param Name=""Generated"" Type=""TimeStamp"" Value=""2024-03-01 10:20:30""/>
  <Param Name=""Title"" Type=""String"" Value=""Daily calls""/>
  <Param Name=""Users"" Type=""UserList"" Value=""101,102#Alice, Bob"" AuxiliaryList=""AGENTS""/>
  <Param Name=""Ext"" Type=""Extension"" Value=""2xx#Sales""/>
  <Param Name=""Presences"" Type=""PresencesList"" Value=""1,2#Busy, Away""/>
  <Param Name=""AgtPresences"" Type=""PresencesAgtList"" Value=""3#Lunch""/>
</Params></ParamsFakeNode>";

    static ReportParameter Param(string type, string value) => new ReportParameter() { Name = "P", Type = type, Value = value };

    [Fact]
    public void EachParamTypeIsCreatedAndStoredBackAsItsText()
    {
      var defs = ((ParamsFakeNode)new XmlSerializer(typeof(ParamsFakeNode)).Deserialize(new StringReader(Params))).Params;
      var agents = new AuxiliaryList() { Name = "agents" };
      // The user list names its list "AGENTS" while the list is called "agents", and the test
      // expects that list to be found.
      var factory = new ParameterFactory(TimeZoneInfo.Utc, new AuxiliaryLists() { new AuxiliaryList() { Name = "groups" }, agents });
      var ps = defs.Select(factory.Create).ToList();

      var span = (DateSpanParameter)ps[0];
      Assert.Equal(new[] { new DateTime(2024, 1, 1), new DateTime(2024, 1, 31) }, new[] { span.StartDate, span.EndDate });
      Assert.Equal("Date", span.Caption);
      Assert.True(span.DisplayUI);
      var time = (TimeSpanParameter)ps[1];
      Assert.Equal(new[] { new TimeSpan(8, 0, 0), new TimeSpan(17, 30, 0) }, new[] { time.StartTime.TimeOfDay, time.EndTime.TimeOfDay });
      Assert.Equal(new DateTime(2024, 3, 1, 10, 20, 30), ((TimeStampParameter)ps[2]).Value);
      Assert.Equal("Daily calls", ((StringParameter)ps[3]).Value);
      var users = (UserListParameter)ps[4];
      Assert.Equal(new[] { "101,102", "Alice, Bob" }, new[] { users.Value, users.DisplayValue });
      Assert.Same(agents, users.AuxiliaryList);
      Assert.Equal("2xx", ((ExtensionParameter)ps[5]).Value);
      Assert.Equal("Busy, Away", ((PresencesParameter)ps[6]).DisplayValue);
      Assert.Equal("3", ((PresencesAgtParameter)ps[7]).Value);

      // For each parameter, the type visitor and value visitor must give back the exact type name
      // and value text it was read from.
      for (int i = 0; i < ps.Count; i++)
      {
        var type = new TypeVisitor();
        var value = new ValueVisitor();
        ps[i].Accept(type);
        ps[i].Accept(value);
        Assert.Equal(defs[i].Type, type.Type);
        Assert.Equal(defs[i].Value, value.Value);
      }
    }

    [Fact]
    public void MissingOrBadValuesFallBackAndUnknownNamesFail()
    {
      var factory = new ParameterFactory(TimeZoneInfo.Utc, null);
      // Dates given the wrong way round are swapped, so the earlier one becomes the start.
      var reversed = (DateSpanParameter)factory.Create(Param("DateSpan", "Select 2024-01-31 2024-01-01"));
      Assert.Equal(new DateTime(2024, 1, 1), reversed.StartDate);
      // An empty value, or one whose dates do not parse, falls back to the interval today.
      Assert.Equal(DateInterval.Today, ((DateSpanParameter)factory.Create(Param("DateSpan", ""))).Interval);
      Assert.Equal(DateInterval.Today, ((DateSpanParameter)factory.Create(Param("DateSpan", "Select soon later"))).Interval);
      Assert.True(((TimeSpanParameter)factory.Create(Param("TimeSpan", "AllDayLong"))).IsAllDayLong);
      Assert.Equal("", ((UserListParameter)factory.Create(Param("UserList", null))).Value);
      // An unknown interval name, an unknown time value, a type name in the wrong case or a null
      // type all throw ReportBuilderException.
      Assert.Throws<ReportBuilderException>(() => factory.Create(Param("DateSpan", "Tomorrow")));
      Assert.Throws<ReportBuilderException>(() => factory.Create(Param("TimeSpan", "Evening")));
      Assert.Throws<ReportBuilderException>(() => factory.Create(Param("datespan", "Today")));
      Assert.Throws<ReportBuilderException>(() => factory.Create(Param(null, "Today")));
    }

    [Fact]
    public void RelativeDateIntervalsEndOnTheRightDays()
    {
      // Intervals are taken in UTC, so today is the current UTC date.
      DateTime today = DateTime.UtcNow.Date;
      Tuple<DateTime, DateTime> Get(DateInterval i) => TimeUtils.GetInterval(i, TimeZoneInfo.Utc);
      DateTime monthStart = new DateTime(today.Year, today.Month, 1);

      Assert.Equal(Tuple.Create(today, today), Get(DateInterval.Today));
      Assert.Equal(Tuple.Create(today.AddDays(-1), today.AddDays(-1)), Get(DateInterval.Yesterday));
      // The last seven days end yesterday and leave today out.
      Assert.Equal(Tuple.Create(today.AddDays(-7), today.AddDays(-1)), Get(DateInterval.Last7Days));
      Assert.Equal(Tuple.Create(monthStart, today), Get(DateInterval.MonthToDate));
      // Last month runs from the first of the previous month to the day before this month's first.
      Assert.Equal(Tuple.Create(monthStart.AddMonths(-1), monthStart.AddDays(-1)), Get(DateInterval.LastMonth));
      Assert.Equal(Tuple.Create(new DateTime(today.Year - 1, 1, 1), new DateTime(today.Year - 1, 12, 31)), Get(DateInterval.LastYear));
      var week = Get(DateInterval.WeekToDate);
      // The current week starts on the culture's first day of the week and began at most six days
      // ago.
      Assert.Equal(CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek, week.Item1.DayOfWeek);
      Assert.InRange((today - week.Item1).TotalDays, 0, 6);
      // Last week is the seven days just before the current week's start.
      Assert.Equal(Tuple.Create(week.Item1.AddDays(-7), week.Item1.AddDays(-1)), Get(DateInterval.LastWeek));
    }
  }

  public class ReportDefinitionTests
  {
    /// <summary>
    /// The dictionary holds two data connections and one table source. The queries are given for
    /// database versions 100, 160 and 180, with a minimum version of 100.
    /// </summary>
    const string Frx = @"<?xml version=""1.0"" encoding=""utf-8""?>
<ReportDefinition Version=""1"">
  <Report ReportInfo.Name=""Presence""><Dictionary><MySqlDataConnection Name=""Db"" ConnectionString=""server=x""/><XmlDataConnection Name=""Xml""/><TableDataSource Name=""data""/></Dictionary><ReportPage Name=""Page1""/></Report>
  <CdrDbMinVersion>100</CdrDbMinVersion>
  <GeneratedTime>2024-01-01 00:00:00</GeneratedTime>
  <Params>
    <Param Name=""ReportDateSpan"" Type=""DateSpan"" Caption=""Date"" Value=""Yesterday"" Display=""true""/>
    <Param Name=""Title"" Type=""String"" Value=""fixed"" Display=""false""/>
  </Params>
  <DataSet>
    <Table><Name>data</Name><Bands>Data1, Data2</Bands><SqlQueries>
      <Query CdrDbVersion=""100"">SELECT 1</Query>
      <Query CdrDbVersion=""160"">SELECT 2 WHERE d ;gt= '#ReportDateSpan.StartDate.Db#'</Query>
      <Query CdrDbVersion=""180"">SELECT 3</Query>
    </SqlQueries></Table>
  </DataSet>
  <DataProcessor><Type>PresenceByUserDataProcessor</Type></DataProcessor>
</ReportDefinition>";

    [Fact]
    public void DefinitionPicksTheSqlOfTheDbVersionAndSavesDisplayedParameters()
    {
      string dir = TypesTestFiles.NewFolder();
      string path = Path.Combine(dir, "presence.frx"), savedPath = Path.Combine(dir, "saved.frx");
      File.WriteAllText(path, Frx);

      // Version 170 takes the 160 query, the highest version not above it; 159 takes the 100
      // query, and 99 is below every version and throws.
      var rd = ReportDefinition.Create(path, 170);
      Assert.StartsWith("SELECT 2 WHERE", rd.DataSet[0].Sql);
      Assert.Equal("SELECT 1", ReportDefinition.Create(path, 159).DataSet[0].Sql);
      Assert.Throws<ReportBuilderException>(() => ReportDefinition.Create(path, 99));
      // The band list "Data1, Data2" is split and trimmed, and each band is mapped to the table.
      Assert.Equal(new Dictionary<string, string> { { "Data1", "data" }, { "Data2", "data" } }, rd.BandToTableDictionary);
      Assert.Equal("PresenceByUserDataProcessor", rd.Processor.Type);
      // The embedded report keeps its table source but loses both data connections.
      Assert.Contains("TableDataSource", rd.FastReportNode);
      Assert.DoesNotContain("DataConnection", rd.FastReportNode);

      var parameters = new ParameterCollection();
      parameters.Add(new DateSpanParameter("ReportDateSpan", new DateTime(2024, 2, 1), new DateTime(2024, 2, 29)));
      parameters.Add(new StringParameter("Title", "changed"));
      // The displayed date span takes the new value, while Title, which is not displayed, keeps
      // "fixed" instead of "changed".
      rd.SaveToFile(savedPath, parameters);

      var saved = ReportDefinition.Create(savedPath, 170);
      Assert.Equal(new[] { "Select 2024-02-01 2024-02-29", "fixed" }, saved.Params.Select(p => p.Value));
      // The saved parameters are placed directly after the Report element.
      Assert.Equal("Report", XDocument.Load(savedPath).Root.Element("Params").ElementsBeforeSelf().Last().Name.LocalName);
      Assert.Contains("TableDataSource", saved.FastReportNode);
      Assert.StartsWith("SELECT 2 WHERE", saved.DataSet[0].Sql);
    }
  }

  public class ReferenceSelectionFormTests
  {
    [Fact]
    public void PickListStartsWithTheGivenIdsSelected()
    {
      var table = new DataTable();
      table.Columns.Add("id", typeof(long));
      table.Columns.Add("Name", typeof(string));
      foreach (var row in new object[][] { new object[] { 101L, "Alice" }, new object[] { 102L, "Bob" }, new object[] { 103L, "Carol" } })
        table.Rows.Add(row);
      using (var form = new ReferenceSelectionForm())
      {
        // Id 999 is not in the table and is ignored, and the selection comes back in table order,
        // 101 and then 103.
        form.SetTable(table, new long[] { 103, 101, 999 });
        Assert.Equal(new long[] { 101, 103 }, form.GetSelectedIds());
      }
    }
  }
}
