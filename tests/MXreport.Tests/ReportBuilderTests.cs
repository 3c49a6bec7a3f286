/*
 * Drives the report builder end to end with xUnit. Each data processor is fed a small in-memory
 * table and its rewritten rows are checked. The SQL factory and the extension-template translator
 * are checked against a recording provider, every bundled report layout is prepared against the
 * test database, and the parameter dialog is operated through its own controls. The processor
 * tests share Span, Data, Run and At, which build parameters, tables and times relative to one
 * fixed day. The dialog tests open real forms and rely on WithNextForm to drive any modal form or
 * message box that appears while a button click is still running.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyronex.ReportBuilder;
using Cyronex.ReportBuilder.DataProcessor;
using Cyronex.ReportBuilder.UI;
using Cyronex.ReportBuilder.Utils;
using Cyronex.Utils;
using Cyronex.Utils.DbUtils;
using FastReport;
using MXreport.Types;
using MXreport.Types.CustomReportParameter;
using MXreport.Types.CustomReportXmlElements;
using MXreport.UI.TemplateElements;
using Xunit;

namespace MXreport.Tests
{
  public class ReportBuilderProcessorTests
  {
    /// <summary>
    /// Every time the processor tests build with At, and every date span from Span, starts on this
    /// day, so the expected values stay fixed.
    /// </summary>
    static readonly DateTime Day = new DateTime(2024, 3, 1);

    /// <summary>
    /// Builds the two parameters the processors read. The first is a date span of the given number
    /// of days starting at Day, with the last day inclusive, so days = 2 ends on the next day. The
    /// second is a time window that has no bounds unless from is given; in that case from and to
    /// are placed on today's date as time-of-day bounds.
    /// </summary>
    static ParameterCollection Span(int days, TimeSpan? from = null, TimeSpan? to = null)
    {
      var pc = new ParameterCollection();
      pc.Add(new DateSpanParameter("ReportDateSpan", Day, Day.AddDays(days - 1)));
      pc.Add(from == null ? new TimeSpanParameter("ReportTimeSpan")
                          : new TimeSpanParameter("ReportTimeSpan", DateTime.Today + from.Value, DateTime.Today + to.Value));
      return pc;
    }

    // columns: "Name" (string), "Name:d" (DateTime), "Name:l" (long)
    static DataSet Data(string table, string columns, params object[][] rows)
    {
      var t = new DataTable(table);
      foreach (string c in columns.Split(','))
      {
        // Trim lets the column lists put spaces after the commas, and the part after the colon
        // picks the type.
        string[] p = c.Trim().Split(':');
        // Any suffix other than d yields long, not only l.
        t.Columns.Add(p[0], p.Length == 1 ? typeof(string) : p[1] == "d" ? typeof(DateTime) : typeof(long));
      }
      foreach (object[] r in rows)
        t.Rows.Add(r);
      var ds = new DataSet();
      ds.Tables.Add(t);
      return ds;
    }

    /// <summary>
    /// The processor is looked up by its type name and must report success. It rewrites the data
    /// set in place, which is why the first table of the same data set is returned afterwards.
    /// </summary>
    static DataTable Run(string processor, ParameterCollection pc, DataSet ds)
    {
      Assert.True(new DataProcessorFactory().CreateByType(processor, pc).Process(ds));
      return ds.Tables[0];
    }

    /// <summary>
    /// For example, At(1, 1, 30) is half past one on the day after Day.
    /// </summary>
    static DateTime At(int day, int h, int m = 0, int s = 0) => Day.AddDays(day).Add(new TimeSpan(h, m, s));

    /// <summary>
    /// Shared by both login processors. LoginDuration is passed as 0, so every duration asserted
    /// below comes from the processor.
    /// </summary>
    const string LoginColumns = "GroupName, GroupExtension, UserName, UserType, LoginStartTime:d, LoginEndTime:d, LoginDuration:l";

    [Fact]
    public void AgentLoginsAreCutAtMidnightAndTheSummaryAddsUpEachDay()
    {
      // A single login from 22:00 to 01:30 the next day, over a two-day span, is expected to come
      // back as two rows split at midnight.
      var detailed = Run("AgentLoginAndLogoutActivityDetailedDataProcessor", Span(2), Data("LoginTable", LoginColumns,
        new object[] { "Sales", "600", "Alice", "Agent", At(0, 22), At(1, 1, 30), 0L }));
      Assert.Equal(new[] { At(0, 22), At(1, 0) }, detailed.AsEnumerable().Select(r => r.Field<DateTime>("LoginStartTime")));
      Assert.Equal(new[] { At(0, 23, 59, 59), At(1, 1, 30) }, detailed.AsEnumerable().Select(r => r.Field<DateTime>("LoginEndTime")));
      // The slice ending at 23:59:59 gets its last second back.
      Assert.Equal(new[] { 7200L, 5400L }, detailed.AsEnumerable().Select(r => r.Field<long>("LoginDuration")));

      // Over one day, the first agent's two logins are expected to merge into one row, while the
      // other agent keeps a row of its own, giving two rows.
      var summary = Run("AgentLoginAndLogoutActivitySummaryDataProcessor", Span(1), Data("LoginTable", LoginColumns,
        new object[] { "Sales", "600", "Alice", "Agent", At(0, 8), At(0, 9), 0L },
        new object[] { "Sales", "600", "Alice", "Agent", At(0, 10), At(0, 11), 0L },
        new object[] { "Sales", "600", "Bob", "Agent", At(0, 10), At(0, 10, 30), 0L }));
      var alice = summary.AsEnumerable().Single(r => r.Field<string>("UserName") == "Alice");
      Assert.Equal(2, summary.Rows.Count);
      Assert.Equal(At(0, 8), alice["LoginStartTime"]);
      Assert.Equal(At(0, 11), alice["LoginEndTime"]);
      // The merged row spans from the earliest start, 08:00, to the latest end, 11:00. Its
      // duration is the sum of the logins, 3600 + 3600 = 7200, not the three hours between them.
      Assert.Equal(7200L, alice["LoginDuration"]);
    }

    [Fact]
    public void CallGroupDetailedListsTheLegsOfEachCallByDirection()
    {
      // Number, User and InternalCallID arrive empty; the processor is expected to fill them from
      // the party numbers, the leg's user columns and the direction flags.
      const string columns = "NotableCallID:l, BillableCallID:l, IsMaster:l, IsInbound:l, IsOutbound:l, Number, CallingPartyNo, CalledPartyNo, "
        + "User, User1, User2, ACDNameExt, ACDNameExt1, ACDNameExt2, AgentName, AgentName1, AgentName2, direction, InternalCallID";
      // Call 1001 has two inbound legs, only the first flagged as master. Call 1003 is a single
      // outbound master leg.
      var table = Run("CallGroupDetailedDataProcessor", Span(1), Data("data", columns,
        new object[] { 1001L, 5001L, 1L, 1L, 0L, "", "5551234", "201", "", null, "201", "", "Sales (600)", "Sales (600)", "", null, "Alice", "", "" },
        new object[] { 1001L, 5002L, 0L, 1L, 0L, "", "5551234", "202", "", null, "202", "", "Sales (600)", "Sales (600)", "", null, "Bob", "", "" },
        new object[] { 1003L, 5005L, 1L, 0L, 1L, "", "203", "5550001", "", "203", null, "", "Support (601)", "Support (601)", "", "Carol", null, "", "" }));

      // InternalCallID joins the billable call id, the external number and the direction word,
      // e.g. 5001 + 5551234 + Inbound.
      Assert.Equal(new[] { "50015551234Inbound", "50025551234Inbound", "50055550001Outbound" },
        table.AsEnumerable().Select(r => r.Field<string>("InternalCallID")));
      // The external number is taken from the calling party on inbound legs and from the called
      // party on the outbound leg.
      Assert.Equal(new[] { "5551234", "5551234", "5550001" }, table.AsEnumerable().Select(r => r.Field<string>("Number")));
      // Inbound legs show the called user and the agent of the master leg; outbound the calling one.
      Assert.Equal(new[] { "201", "202", "203" }, table.AsEnumerable().Select(r => r.Field<string>("User")));
      // The second leg carries its own name in AgentName2, yet it is expected to show the master
      // leg's agent, so the agent comes per call, not per leg.
      Assert.Equal(new[] { "Alice", "Alice", "Carol" }, table.AsEnumerable().Select(r => r.Field<string>("AgentName")));
    }

    [Fact]
    public void CallGroupPerformanceTotalsPerAgentOrPerGroup()
    {
      // Duration columns arrive as zero except on the group row. Durations on agent rows must
      // therefore come from StartTime and EndTime, while counts come from the count columns.
      const string columns = "StartDate:d, StartTime:d, EndTime:d, GroupFlag:l, StatType:l, ACDNameExt, GroupName, AgentName, "
        + "AnsweredCount:l, AnsweredDuration:l, WrapUpDuration:l, HoldCount:l, HoldTimeSecs:l, NotReadyCount:l, NotReadyTimeSecs:l";
      // This is a factory rather than one data set, because each processor rewrites the data set
      // it is given and both processors need the original rows.
      Func<DataSet> data = () => Data("data", columns,
        new object[] { Day, At(0, 9), At(0, 9, 2), 0L, 1L, "Sales (600)", "Sales", "Alice", 1L, 0L, 0L, 0L, 0L, 0L, 0L },
        new object[] { Day, At(0, 9, 1), At(0, 9, 1, 10), 0L, 2L, "Sales (600)", "Sales", "Alice", 0L, 0L, 0L, 1L, 0L, 0L, 0L },
        new object[] { Day, At(0, 10), At(0, 10, 1), 0L, 1L, "Sales (600)", "Sales", "Bob", 1L, 0L, 0L, 0L, 0L, 0L, 0L },
        new object[] { Day, At(0, 13), At(0, 13, 30), 0L, 4L, "Sales (600)", "Sales", "Bob", 0L, 0L, 0L, 0L, 0L, 1L, 0L },
        // A group row brings its own totals.
        new object[] { Day, At(0, 14), At(0, 15), 1L, 1L, "Sales (600)", "Sales", "Bob", 1L, 30L, 0L, 0L, 0L, 0L, 0L });

      // Worked for the first agent: StatType 1 from 09:00 to 09:02 gives AnsweredDuration 120, and
      // StatType 2 from 09:01:00 to 09:01:10 gives HoldTimeSecs 10, with the counts taken from the
      // rows.
      var detailed = Run("CallGroupPerformanceDetailedDataProcessor", Span(1), data());
      var alice = detailed.AsEnumerable().Single(r => r.Field<string>("AgentName") == "Alice");
      var bob = detailed.AsEnumerable().Single(r => r.Field<string>("AgentName") == "Bob");
      Assert.Equal(new object[] { 1L, 120L, 1L, 10L }, new[] { alice["AnsweredCount"], alice["AnsweredDuration"], alice["HoldCount"], alice["HoldTimeSecs"] });
      // For the second agent, the 60 seconds of the 10:00 row plus the group row's own 30 give 90,
      // although the group row spans a full hour, and its count makes 2. StatType 4 for 30 minutes
      // gives NotReadyTimeSecs 1800.
      Assert.Equal(new object[] { 2L, 90L, 1L, 1800L }, new[] { bob["AnsweredCount"], bob["AnsweredDuration"], bob["NotReadyCount"], bob["NotReadyTimeSecs"] });

      // The summary folds every agent into one group row: 1 + 2 answered calls and 120 + 90
      // seconds. AgentName is left null.
      var group = Run("CallGroupPerformanceSummaryDataProcessor", Span(1), data()).Rows.Cast<DataRow>().Single();
      Assert.Equal(new object[] { 3L, 210L, 10L, 1800L }, new[] { group["AnsweredCount"], group["AnsweredDuration"], group["HoldTimeSecs"], group["NotReadyTimeSecs"] });
      Assert.Equal(DBNull.Value, group["AgentName"]);
    }

    [Fact]
    public void PresenceByUserAndByGroupSumStatesInsideTheDailyWindowAndCountTheRestOffline()
    {
      // A daily window from 08:00 to 17:00, which is 32400 seconds and becomes TotalDuration.
      var window = Span(1, new TimeSpan(8, 0, 0), new TimeSpan(17, 0, 0));
      const string byUser = "StartDate:d, StartTime:d, EndTime:d, StatType:l, GroupName, UserName, TotalDuration:l, AvailableDuration:l, NotAvailableDuration:l, "
        + "BusyDuration:l, AtLunchDuration:l, InAMeetingDuration:l, BeRightBackDuration:l, AppearOfflineDuration:l, ActiveDuration:l, OfflineDuration:l";
      // States are clipped to the window. The first row counts only from 08:00, giving 14400
      // available seconds, and the 18:00 row lies outside the window and adds nothing. StatType 4
      // counts as lunch (1800) and 3 as busy (3600).
      var user = Run("PresenceByUserDataProcessor", window, Data("data", byUser,
        new object[] { Day, At(0, 7, 30), At(0, 12), 1L, "Sales", "Alice", 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L },
        new object[] { Day, At(0, 12), At(0, 12, 30), 4L, "Sales", "Alice", 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L },
        new object[] { Day, At(0, 13), At(0, 14), 3L, "Sales", "Alice", 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L },
        new object[] { Day, At(0, 18), At(0, 19), 1L, "Sales", "Alice", 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L })).Rows.Cast<DataRow>().Single();
      // OfflineDuration is what the window leaves over: 32400 - 14400 - 1800 - 3600 = 12600.
      Assert.Equal(new object[] { 32400L, 14400L, 1800L, 3600L, 12600L },
        new[] { user["TotalDuration"], user["AvailableDuration"], user["AtLunchDuration"], user["BusyDuration"], user["OfflineDuration"] });

      const string byGroup = "StartDate:d, StartTime:d, EndTime:d, IsSplittingRequired:l, StatType:l, GroupName, UserName, "
        + "TotalDuration:l, ActiveDuration:l, AvailableDuration:l, NotAvailableDuration:l, WrapUpDuration:l, OfflineDuration:l";
      // Here StatType 1 counts as available (14400) and 8 as wrap-up, with 12:00 to 12:05 giving
      // 300.
      var group = Run("PresenceByGroupDataProcessor", window, Data("data", byGroup,
        new object[] { Day, At(0, 8), At(0, 12), 1L, 1L, "Sales", "Alice", 0L, 0L, 0L, 0L, 0L, 0L },
        new object[] { Day, At(0, 12), At(0, 12, 5), 1L, 8L, "Sales", "Alice", 0L, 0L, 0L, 0L, 0L, 0L },
        // Not split: keeps the active time it came with.
        new object[] { Day, At(0, 13), At(0, 15), 0L, 9L, "Sales", "Alice", 0L, 600L, 0L, 0L, 0L, 0L })).Rows.Cast<DataRow>().Single();
      // Offline is again the remainder: 32400 - 14400 - 300 - 600 = 17100. The unsplit row counts
      // with its 600 seconds, not with its two hours.
      Assert.Equal(new object[] { 14400L, 300L, 600L, 17100L },
        new[] { group["AvailableDuration"], group["WrapUpDuration"], group["ActiveDuration"], group["OfflineDuration"] });
    }

    [Fact]
    public void DetailedPresenceListsEachDailySliceAndMarksTheLogout()
    {
      // One presence row running from midnight to 01:00 the next day, over a two-day span, is
      // expected back as one row per day, each dated by its own day.
      var user = Run("PresenceByUserDtlDataProcessor", Span(2), Data("data", "StartDate:d, StartTime:d, EndTime:d, GroupName, UserName, Extension, StatName, Duration:l",
        new object[] { Day, At(0, 0), At(1, 1), "Sales", "Alice", "201", "Available", 0L }));
      // A whole day counts 86400 seconds.
      Assert.Equal(new[] { 86400L, 3600L }, user.AsEnumerable().Select(r => r.Field<long>("Duration")));
      Assert.Equal(new[] { Day, Day.AddDays(1) }, user.AsEnumerable().Select(r => r.Field<DateTime>("StartDate")));

      // The group detail reads a table named icc, whose rows use the recipient column names.
      var group = Run("PresenceByGroupDtlDataProcessor", Span(1), Data("icc", "StartDate:d, StartTime:d, EndTime:d, RECIPIENT_GROUP_NAME, RECIPIENT_FULLNAME, Presence, LoggedOut:l, Duration:l",
        new object[] { Day, At(0, 9), At(0, 17), "Sales", "Alice", "LoginState", 1L, 0L },
        new object[] { Day, At(0, 9), At(0, 10), "Sales", "Alice", "Available", 0L, 0L }));
      // A LoginState row with LoggedOut set becomes a Logged In row at its start and a Logged Out
      // row at its end, both ahead of the other rows. Both keep the duration from 09:00 to 17:00,
      // which is 28800 seconds.
      Assert.Equal(new[] { "Logged In", "Logged Out", "Available" }, group.AsEnumerable().Select(r => r.Field<string>("Presence")));
      Assert.Equal(new[] { At(0, 9), At(0, 17), At(0, 9) }, group.AsEnumerable().Select(r => r.Field<DateTime>("StartTime")));
      Assert.Equal(new[] { 28800L, 28800L, 3600L }, group.AsEnumerable().Select(r => r.Field<long>("Duration")));
    }

    [Fact]
    public void UnknownProcessorOrMissingTableIsRefused()
    {
      var factory = new DataProcessorFactory();
      // The processor name is matched case-sensitively; only the leading letter differs from a
      // known name.
      Assert.Throws<ReportBuilderException>(() => factory.CreateByType("presenceByUserDataProcessor", Span(1)));
      // Creating a known processor succeeds here; it is Process that refuses a data set whose
      // table is not icc and lacks that table's columns.
      Assert.Throws<ReportBuilderException>(() => factory.CreateByType("PresenceByGroupDtlDataProcessor", Span(1)).Process(Data("data", "StartTime:d")));
    }
  }

  public class ReportBuilderSqlTests
  {
    /// <summary>
    /// Records each query text and answers with an empty table, so the tests see exactly the SQL
    /// the factory sends.
    /// </summary>
    class RecordingProvider : IReportDataProvider
    {
      public List<string> Queries = new List<string>();
      public DataTable ExecuteQuery(string query) { Queries.Add(query); return new DataTable(); }
    }

    [Fact]
    public void PlaceholdersAreFilledFromTheParametersAndAnUnknownOneIsRefused()
    {
      var pc = new ParameterCollection();
      pc.Add(new DateSpanParameter("ReportDateSpan", new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)));
      pc.Add(new UserListParameter("Users", "", "", null));
      var provider = new RecordingProvider();
      // The SQL is padded with spaces and writes its comparisons as ;gt= and ;lt. Each
      // #Name.Property# names a parameter value.
      var table = new DatasetTable { Name = "data", Sql = " SELECT * FROM t WHERE d ;gt= '#ReportDateSpan.StartDate.Db#' AND d ;lt '#ReportDateSpan.EndDate.Db#'"
        + " AND ('#Users.FilterAllowed#' = 'False' OR u IN (#Users.Value#)) " };

      DataSet data = new SqlDataFactory(provider).CreateDataSet(new[] { table }, pc);

      // In the expected text, the padding is trimmed and ;gt= and ;lt become >= and <. The .Db
      // dates appear in year-month-day form, and the empty user list gives FilterAllowed False and
      // the literal null.
      Assert.Equal("SELECT * FROM t WHERE d >= '2024-03-01' AND d < '2024-03-31' AND ('False' = 'False' OR u IN (null))", provider.Queries.Single());
      Assert.NotNull(data.Tables["data"]);
      table.Sql = "SELECT #Users.Value# FROM t WHERE x = #Missing.Value#";
      // A placeholder that names no parameter in the collection makes the whole table refused,
      // even though the other placeholder could be filled.
      Assert.Throws<ReportBuilderException>(() => new SqlDataFactory(provider).CreateDataTable(table, pc));
    }

    [Fact]
    public void ExtensionTemplatesBecomeRegularExpressionsAndAMalformedOneIsRefused()
    {
      // Each comma-separated part becomes one parenthesised alternative. An x stands for one digit
      // in an exact-length match, a range expands digit by digit, and a * at the end or the start
      // leaves only the other end anchored.
      string regex = TemplateTranslator.Translate("1xx, 200-250, 5*, *9");
      Assert.Equal("(^1..$)|(^(2(0[0-9]|[1-4][0-9]|50))$)|(^5)|(9$)", regex);
      var re = new System.Text.RegularExpressions.Regex(regex);
      // 1234 and 12 fail the exact three-digit form of 1xx, and 251 lies above the range. 5000
      // matches the open prefix 5*, and 79 matches the suffix *9.
      Assert.Equal(new[] { "123", "250", "5000", "79" }, new[] { "123", "1234", "12", "250", "251", "5000", "79" }.Where(e => re.IsMatch(e)));
      // Refused in turn: a * inside a part, a range whose start exceeds its end, and a letter
      // other than x.
      Assert.Throws<ETemplateException>(() => TemplateTranslator.Translate("5*1"));
      Assert.Throws<ETemplateException>(() => TemplateTranslator.Translate("250-200"));
      Assert.Throws<ETemplateException>(() => TemplateTranslator.Translate("20a"));
    }
  }

  public class ReportBuilderFactoryTests
  {
    internal class TestDbProvider : IReportDataProvider
    {
      /// <summary>
      /// Runs each report's query against the test database and returns the table read back.
      /// </summary>
      public DataTable ExecuteQuery(string query)
      {
        using (var reader = new DbSettingsReader(query, TestDb.ConnectionString, "settings"))
          return reader.Settings;
      }
    }

    // Rows of stubs/db/schema-custom.sql and schema-cdr.sql after each report's processor.
    static readonly Dictionary<string, int> DataRows = new Dictionary<string, int>
    {
      ["Agent Login and Logout Activity Detailed"] = 4, ["Agent Login and Logout Activity Summary"] = 4,
      ["Call Group Detailed"] = 5, ["Call Group Performance Detailed"] = 2, ["Call Group Performance Summary"] = 1,
      ["Presence by Group"] = 4, ["Presence by Group Detailed"] = 16, ["Presence by User"] = 4, ["Presence by User Detailed"] = 8
    };

    [Fact]
    public void EachMXAdminReportFillsItsLayoutFromTheDatabase()
    {
      // Nine layouts are expected under Reports/MXAdmin next to the test binaries, one for each
      // DataRows entry.
      var reports = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "MXAdmin"), "*.frx");
      Assert.Equal(9, reports.Length);
      // UTC is given as the time zone, matching the UtcNow-based yesterday asserted below.
      var factory = new ReportFactory(new TestDbProvider(), "UTC", null);
      foreach (string path in reports)
      {
        // Default parameters: yesterday, all day long, all users, all presences.
        Report report = factory.CreateReport(path);
        report.Prepare();

        var rows = report.PreparedPages.SelectMany(p => p.Rows).ToList();
        // Data rows are counted across all prepared pages and compared with the count expected for
        // the file name.
        Assert.Equal(DataRows[Path.GetFileNameWithoutExtension(path)], rows.Count(r => r.IsData));
        // No row repeats another: what sets rows apart (a user's group, say) is shown.
        Assert.Equal(rows.Where(r => r.IsData).Select(r => string.Join("|", r.Cells)).Distinct(), rows.Where(r => r.IsData).Select(r => string.Join("|", r.Cells)));
        var cells = rows.SelectMany(r => r.Cells).ToList();
        // The file name is also the report title, which some cell must show.
        Assert.Contains(Path.GetFileNameWithoutExtension(path), cells);
        // The parameters reach the layout's texts.
        Assert.Contains(DateTime.UtcNow.Date.AddDays(-1).ToShortDate() + " - " + DateTime.UtcNow.Date.AddDays(-1).ToShortDate() + ", ", string.Join("|", cells));
      }
    }
  }

  public class ReportBuilderDialogTests
  {
    /// <summary>
    /// Walks every descendant control depth-first, each parent before its children.
    /// </summary>
    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    /// <summary>
    /// Matches the exact type only, not a derived one. First throws when no such control exists.
    /// </summary>
    static T Find<T>(Control c) where T : Control => (T)All(c).First(x => x.GetType() == typeof(T));

    // Lets drive handle the next form that opens while action runs (a modal dialog or message box).
    static void WithNextForm(Action action, Action<Form> drive)
    {
      // Forms already open are remembered, so that only a form appearing during action counts.
      var before = Application.OpenForms.Cast<Form>().ToList();
      EventHandler idle = null;
      // Application.Idle fires while a modal form or message box runs its own message loop, so
      // drive runs inside that loop while action is still blocked on it.
      idle = (s, e) =>
      {
        var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Visible);
        if (form == null)
          return;
        // Unsubscribing before drive keeps the handler from running again for the same form or a
        // later one.
        Application.Idle -= idle;
        drive(form);
      };
      Application.Idle += idle;
      action();
      // Removes the handler when action returns without any new form having been shown.
      Application.Idle -= idle;
    }

    static SetParameterDialog Dialog(params Parameter[] parameters)
    {
      var pc = new ParameterCollection();
      foreach (var p in parameters)
        pc.Add(p);
      // Uses SetConditions mode with UTC and the test database, which the user picker queries.
      var dlg = new UIBuilder(TimeZoneInfo.Utc, TestDb.ConnectionString).CreateSetParameterDialog(pc, ParameterDialogMode.SetConditions);
      // Shown modeless, so the test can set controls and read DialogResult while the form stays
      // open.
      dlg.Show();
      return dlg;
    }

    [Fact]
    public void DialogEditsEachParameterTypeThroughItsControl()
    {
      // The list behind the user picker; its Ext and Name columns make up each user's display
      // text.
      var agents = new AuxiliaryList { Name = "agent", Sql = "SELECT id, extension AS Ext, fullname AS Name FROM users ORDER BY id" };
      using (var dlg = Dialog(
        new DateSpanParameter("ReportDateSpan", DateInterval.Yesterday, TimeZoneInfo.Utc) { Caption = "Date", DisplayUI = true },
        new TimeSpanParameter("ReportTimeSpan") { Caption = "Time", DisplayUI = true },
        new UserListParameter("Users", "", "", agents) { Caption = "Users", DisplayUI = true },
        new ExtensionParameter("Extensions", "", "") { Caption = "Extensions", DisplayUI = true },
        new PresencesParameter("Presences", "1,3", "Available, Busy") { Caption = "Presences", DisplayUI = true },
        new PresencesAgtParameter("AgentPresences", "", "") { Caption = "Agent presences", DisplayUI = true },
        new StringParameter("Title", "no editor") { DisplayUI = true },
        new TimeSpanParameter("Hidden")))
      {
        var date = Find<DateSpanControl>(dlg);
        // Selecting the first entry is expected to turn the span into fixed days, as the
        // IsInterval false assertion below shows.
        Find<ComboBox>(date).SelectedIndex = 0;
        var days = All(date).OfType<DateTimePicker>().ToArray();
        days[0].Value = new DateTime(2024, 3, 1);
        days[1].Value = new DateTime(2024, 3, 5);
        var time = Find<TimeSpanControl>(dlg);
        // With the box cleared, the two pickers are expected to set the window to 08:00 through
        // 17:00.
        Find<CheckBox>(time).Checked = false;
        var times = All(time).OfType<DateTimePicker>().ToArray();
        times[0].Value = DateTime.Today.AddHours(8);
        times[1].Value = DateTime.Today.AddHours(17);
        // The user button opens a modal picker, and Add All and OK are pressed inside it.
        WithNextForm(() => Find<Button>(Find<UserListControl>(dlg)).PerformClick(), form =>
        {
          ((Button)form.Controls.Find("btnAddAll", true)[0]).PerformClick();
          ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
        });
        Find<TextBox>(Find<ExtensionControl>(dlg)).Text = "2xx, 5*";
        var presences = Find<CheckedListBox>(Find<PresencesControl>(dlg));
        // Presences starts with ids 1 and 3 checked. Clearing item 0 and checking item 3 leaves
        // ids 3 and 4.
        presences.SetItemChecked(0, false);
        presences.SetItemChecked(3, true);
        Find<CheckedListBox>(Find<PresencesAgtControl>(dlg)).SetItemChecked(2, true);

        ((Button)dlg.AcceptButton).PerformClick();

        Assert.Equal(DialogResult.OK, dlg.DialogResult);
        var result = dlg.GetParameters().Parameters;
        // Title has no editor and Hidden is not displayed, so only the other six parameters come
        // back, in their original order.
        Assert.Equal(new[] { "ReportDateSpan", "ReportTimeSpan", "Users", "Extensions", "Presences", "AgentPresences" }, result.Keys);
        var span = (DateSpanParameter)result["ReportDateSpan"];
        Assert.Equal(new object[] { false, new DateTime(2024, 3, 1), new DateTime(2024, 3, 5), "Date" }, new object[] { span.IsInterval, span.StartDate, span.EndDate, span.Caption });
        var window = (TimeSpanParameter)result["ReportTimeSpan"];
        Assert.Equal(new[] { new TimeSpan(8, 0, 0), new TimeSpan(17, 0, 0) }, new[] { window.StartTime.TimeOfDay, window.EndTime.TimeOfDay });
        var users = (UserListParameter)result["Users"];
        // Value holds the chosen users' ids, and DisplayValue holds each user's extension and
        // name.
        Assert.Equal(new[] { "101,102,103", "201 Alice Agent, 202 Bob Agent, 203 Carol Supervisor" }, new[] { users.Value, users.DisplayValue });
        var extensions = (ExtensionParameter)result["Extensions"];
        // DisplayValue keeps the template as typed, and Value holds its translation to a regular
        // expression.
        Assert.Equal(new[] { "(^2..$)|(^5)", "2xx, 5*" }, new[] { extensions.Value, extensions.DisplayValue });
        var chosen = (PresencesParameter)result["Presences"];
        Assert.Equal(new[] { "3,4", "Busy, At Lunch" }, new[] { chosen.Value, chosen.DisplayValue });
        Assert.Equal("8", ((PresencesAgtParameter)result["AgentPresences"]).Value);
      }
    }

    [Fact]
    public void RunningAReportAsksItsParametersAndShowsItsPreviewInTheDockPanel()
    {
      string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "MXAdmin", "Presence by User.frx");
      using (var host = new Form())
      {
        // The preview is expected to open as an MDI child of the host form that holds the dock
        // panel.
        var dock = new Cyronex.UI.Docking.DockPanel();
        host.Controls.Add(dock);
        host.Show();
        DialogResult result = DialogResult.None;
        // RunReport shows the parameter dialog modally, and WithNextForm accepts its defaults.
        WithNextForm(
          () => result = new UIBuilder("UTC", TestDb.ConnectionString).RunReport(path, dock, () => new ReportFactory(new ReportBuilderFactoryTests.TestDbProvider(), "UTC", null)),
          dlg => ((Button)((Form)dlg).AcceptButton).PerformClick());

        Assert.Equal(DialogResult.OK, result);
        var preview = (Cyronex.UI.Preview.PreviewForm)host.MdiChildren.Single();
        Assert.Equal("Presence by User", preview.Text);
        // The same four data rows that the factory test expects for this report.
        Assert.Equal(4, preview.PreviewControl.Report.PreparedPages.SelectMany(p => p.Rows).Count(r => r.IsData));
      }
    }

    [Fact]
    public void DialogRefusesAMalformedExtensionTemplate()
    {
      using (var dlg = Dialog(new ExtensionParameter("Extensions", "", "") { Caption = "Extensions", DisplayUI = true }))
      {
        // A * inside the part, which the translator refuses.
        Find<TextBox>(Find<ExtensionControl>(dlg)).Text = "5*1";
        string message = null;
        // Pressing OK shows a message box. Its title is kept, and it is closed so that the click
        // returns.
        WithNextForm(() => ((Button)dlg.AcceptButton).PerformClick(), box => { message = box.Text; box.Close(); });

        Assert.NotNull(message);
        // The dialog stays open with no result, and a label beginning with Template explains the
        // error.
        Assert.Equal(DialogResult.None, dlg.DialogResult);
        Assert.Contains("can not contain * in the middle", All(dlg).OfType<Label>().Select(l => l.Text).Single(t => t.StartsWith("Template")));
      }
    }
  }
}
