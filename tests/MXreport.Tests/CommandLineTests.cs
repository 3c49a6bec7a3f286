using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyronex.Utils;
using MXreport.Scheduler;
using MXreport.Types;
using MXreport.Types.CustomReportParameter;
using Xunit;

namespace MXreport.Tests
{
  /// <summary>
  /// Tests that change the program's global state (its command line, the scheduler's pipe) and so
  /// run alone, after the others.
  /// </summary>
  [CollectionDefinition(Name, DisableParallelization = true)]
  public class ProgramStateCollection
  {
    public const string Name = "Program state";
  }

  /// <summary>
  /// Command-line mode as the scheduler service starts it, in the state after a login to the test
  /// database and the program's LoadData. The MX stand-in refuses every licence, so the login
  /// stops at the licence check, and .zrt reports run on the CDR engine as it is once its
  /// licence check has passed.
  /// </summary>
  [Collection(ProgramStateCollection.Name)]
  public class CommandLineTests : IDisposable
  {
    readonly string dir = Path.Combine(Path.GetTempPath(), "mxcmd-" + Guid.NewGuid().ToString("N"));

    // Callers and talk times of calls; the parameters ask for today's calls of caller 203, the
    // command line for yesterday's of 5551234.
    const string CallsByCaller = @"<Template ReportViews='DetailExpanded' PageOrientation='Portrait' ShowPageNumbers='false'
        ShowPrintDate='false' ShowReportName='false' ShowEmptyLines='false' UseDefaultPageSettings='true' Title='Calls' ReportType='CDR'>
      <Columns><Column Name='CALLER' /><Column Name='DURATION' /></Columns>
      <Chart Type='None' />
      <Conditions><Group Name='A' LogicalOperator='loNone'><Clauses>
        <Clause LogicalOperator='loNone' UseAsParameter='true' Element='GLOBAL_DATE_SPAN' Operator='relativeDate'><Values><Value>Today</Value></Values></Clause>
        <Clause LogicalOperator='loAND' UseAsParameter='true' Element='CALLER' Operator='equals'><Values><Value>203</Value></Values></Clause>
      </Clauses><ChildGroups /></Group></Conditions>
    </Template>";

    static CommandLineTests()
    {
      if (GD.Instance.SchedulerConfig != null)
        return;
      GD.Instance.ConnectionManager.Connect(new MXConnection
      {
        MXAddress = TestDb.Host, UseExternalArchive = true, MySqlHost = TestDb.Host, MySqlPort = TestDb.Port,
        MySqlUser = TestDb.User, MySqlPassword = TestDb.Password, MySqlDb = TestDb.Database
      });
      GD.Instance.LoadData();
    }

    public CommandLineTests() => Directory.CreateDirectory(dir);

    public void Dispose()
    {
      CommandLineParser.Instance.Parse(new string[0]);
      Directory.Delete(dir, true);
    }

    string Template => Path.Combine(dir, "Calls.zrt");
    string Output => Path.Combine(dir, "Calls - today");

    static MXreportErrorCode Run(params string[] args)
    {
      Assert.True(CommandLineParser.Instance.Parse(args));
      Assert.False(GD.ShowUI);
      return ReportAutoRunner.RunUsingCommandLine(t => new LicensedCdrEngine());
    }

    static string Conditions(params ReportCondition[] conditions) =>
      new XElement("report", conditions.Select(c => c.ToXElement())).ToString();

    static ReportCondition Condition(string element, string op, params string[] values)
    {
      var c = new ReportCondition { ElementName = element, OperatorName = op };
      c.Values.AddRange(values);
      return c;
    }

    [Fact]
    public void AZrtReportRunsWithItsConditionsToEachFormat()
    {
      File.WriteAllText(Template, CallsByCaller);
      File.WriteAllText(Output + ".html", "an older run");

      Assert.Equal(MXreportErrorCode.Success, Run("--template:" + Template, "--output:" + Output, "--format:Html,CsvDataOnly", "--overwrite",
        "--conditions:" + Conditions(Condition("CALLER", "equals", "5551234")), "--globaldatefilter:Yesterday"));

      // The column headers, then the three sessions of yesterday's call 1001 from 5551234.
      Assert.Equal(new[] { "Caller number,Talk time", "5551234,0:02:00", "5551234,0:00:05", "5551234,0:01:00" }, File.ReadAllLines(Output + ".data.csv"));
      Assert.Contains("<td>5551234</td>", File.ReadAllText(Output + ".html"));
    }

    [Fact]
    public void TheGlobalDateFilterTakesEffectWithoutConditions()
    {
      File.WriteAllText(Template, CallsByCaller);

      Assert.Equal(MXreportErrorCode.Success, Run("--template:" + Template, "--output:" + Output, "--format:CsvDataOnly", "--globaldatefilter:Yesterday"));

      // Yesterday's call 1003 from 203, the template's caller.
      Assert.Equal(new[] { "Caller number,Talk time", "203,0:05:00" }, File.ReadAllLines(Output + ".data.csv"));
    }

    [Fact]
    public void ACustomReportRunsWithTheParametersOfTheConditions()
    {
      string report = Path.Combine(dir, "Call Group Performance Summary.frx");
      File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "MXAdmin", Path.GetFileName(report)), report);
      // The parameters as the scheduler passes them (ReportConfig's XML): a fixed date span.
      var config = new ReportConfig(Guid.Empty, report);
      config.CustomReportParameters.Add(new DateSpanParameter("ReportDateSpan", new DateTime(2024, 3, 1), new DateTime(2024, 3, 2)));

      Assert.Equal(MXreportErrorCode.Success, Run("--template:" + report, "--output:" + Output, "--format:Html",
        "--conditions:" + config.ToXElement()));

      Assert.Contains(new DateTime(2024, 3, 1).ToShortDate() + " - " + new DateTime(2024, 3, 2).ToShortDate(), File.ReadAllText(Output + ".html"));
    }

    [Theory]
    [InlineData(MXreportErrorCode.TemplateNotSpecified, "--template:", "--output:{output}", "--format:Pdf")]
    [InlineData(MXreportErrorCode.OutputPathNotSpecified, "--template:{template}", "--format:Pdf")]
    [InlineData(MXreportErrorCode.FileAlreadyExists, "--template:{template}", "--output:{output}", "--format:Html,Pdf")]
    [InlineData(MXreportErrorCode.ReportConditionsInconsistent, "--template:{template}", "--output:{output}", "--format:Html", "--overwrite",
      "--conditions:<report><condition element='CALLER' operator='equals' /></report>")]
    public void ARunIsRefusedWithItsExitCode(MXreportErrorCode expected, params string[] args)
    {
      File.WriteAllText(Template, CallsByCaller);
      File.WriteAllText(Output + ".pdf", "an older run");

      Assert.Equal(expected, Run(args.Select(a => a.Replace("{template}", Template).Replace("{output}", Output)).ToArray()));

      Assert.Equal("an older run", File.ReadAllText(Output + ".pdf"));
      Assert.False(File.Exists(Output + ".html"));
    }
  }
}
