using System;
using System.Data;
using System.IO;
using System.Linq;
using Cyronex.UI.Tree;
using FastReport;
using FastReport.Preview;
using MXreport.ReportDataView;
using MXreport.ReportEngines.CDR;
using MXreport.TemplateElements;
using MXreport.Types;
using Xunit;

namespace MXreport.Tests
{
  /// <summary>
  /// The CDR engine as it runs once its licence check has passed (the MX stand-in refuses every
  /// licence, so the program itself never gets this far here).
  /// </summary>
  class LicensedCdrEngine : CDREngine
  {
    public override bool VerifyLicense() => true;
  }

  /// <summary>
  /// CDR reports end to end on the test database's calls of yesterday: a template is driven
  /// through ReportBuilder from the SQL to the data tables, the data view and the prepared report.
  /// </summary>
  public class CdrReportTests
  {
    // The answered calls of yesterday (1001 inbound with 3 sessions, 1003 outbound, 1005
    // internal), grouped by direction, with the talk time summed.
    const string AnsweredCallsByDirection = @"<Template ReportViews='Summary, DetailExpanded' PageOrientation='Landscape'
        ShowPageNumbers='true' ShowPrintDate='false' ShowReportName='true' ShowEmptyLines='false' UseDefaultPageSettings='true'
        Title='Calls of #period' ReportType='CDR'>
      <Columns>
        <Column Name='DIRECTION' Grouped='true' ShowHeader='true' ShowFooter='true' />
        <Column Name='CALLER' Footer='Label' />
        <Column Name='DURATION' Footer='Sum' />
      </Columns>
      <Chart Type='None' />
      <Conditions><Group Name='A' LogicalOperator='loNone'><Clauses>
        <Clause LogicalOperator='loNone' UseAsParameter='true' Element='GLOBAL_DATE_SPAN' Operator='relativeDate'><Values><Value>Yesterday</Value></Values></Clause>
        <Clause LogicalOperator='loAND' Element='CALLSTATS_ANSWERED' Operator='Yes'><Values /></Clause>
      </Clauses><ChildGroups /></Group></Conditions>
    </Template>";

    // Yesterday's calls with their direction and start time; the footers of both stand for the
    // call's own (CALL_DIRECTION, CALL_START_TIME): the earliest start, labelled by direction.
    const string FirstCall = @"<Template ReportViews='DetailExpanded' PageOrientation='Portrait' ShowPageNumbers='false' ShowPrintDate='false'
        ShowReportName='false' ShowEmptyLines='false' UseDefaultPageSettings='true' Title='First call' ReportType='CDR'>
      <Columns><Column Name='DIRECTION' Footer='Label' /><Column Name='START_TIME' Footer='Minimum' /></Columns>
      <Chart Type='None' />
      <Conditions><Group Name='A' LogicalOperator='loNone'><Clauses>
        <Clause LogicalOperator='loNone' UseAsParameter='true' Element='GLOBAL_DATE_SPAN' Operator='relativeDate'><Values><Value>Yesterday</Value></Values></Clause>
      </Clauses><ChildGroups /></Group></Conditions>
    </Template>";

    static CdrReportTests()
    {
      // The state after a login to the MX stand-in with the test database as the external
      // archive (as a command-line run logs in: without the one-time code); the login is
      // refused at the licence check, after the connection is set up. Then the CDR part of
      // what the program loads (the schema reads the base templates of both report types).
      TestDb.LogInToMxStandIn();
      ReportTemplate.RegisterReportType(ReportTypeEnum.CDR, typeof(CDRReportTemplate));
      ReportTemplate.RegisterReportType(ReportTypeEnum.ICC, typeof(ReportEngines.ICC.ICCReportTemplate));
      Schema = Schema.GetOrCreate(GD.Instance.ConnectionManager.MxConnection, GD.Instance.ConnectionManager.DbVersion);
    }

    static readonly Schema Schema;

    static ReportTemplate Template(string xml)
    {
      string path = Path.Combine(Path.GetTempPath(), "Answered calls.zrt");
      File.WriteAllText(path, xml);
      return ReportTemplate.CreateFromFile(path, Schema);
    }

    /// <summary>The builder of the template, with its data retrieved; <paramref name="engine"/> holds the data set.</summary>
    static ReportBuilder RetrievedReport(out LicensedCdrEngine engine)
    {
      engine = new LicensedCdrEngine();
      var builder = new ReportBuilder(Template(AnsweredCallsByDirection), engine);
      Assert.True(builder.RetrieveDataFromDB());
      return builder;
    }

    [Fact]
    public void TheQueryOfColumnsConditionsAndGroupingRunsOnTheDatabase()
    {
      RetrievedReport(out var engine);
      // Only the answered calls, whole (1001 with its three sessions), ordered by direction.
      Assert.Equal(new[] { "1005", "1001", "1003" }, TestDb.Rows(engine.DataSet.Tables["detail"], "CALLID").Select(r => r[0]).Distinct());
    }

    [Fact]
    public void AGroupedReportGetsCallSummariesAndGroupTotals()
    {
      RetrievedReport(out var engine);
      // Each call's summary row (SESSIONID 0) comes before its sessions and counts them.
      Assert.Equal(new[] { new[] { "1001", "0", "1", "3" }, new[] { "1001", "5001", "0", "1" }, new[] { "1001", "5002", "0", "2" }, new[] { "1001", "5003", "0", "3" } },
        TestDb.Rows(engine.DataSet.Tables["detail"], "CALLID", "SESSIONID", "SYS_ROWTYPE", "SYS_SESSION_NUM").Where(r => r[0] == "1001"));
      // Calls (level 2), then their direction's total (level 1); the grand total (level 0) last.
      Assert.Equal(new[] { new[] { "2", "1005", "Internal", "0:01:30" }, new[] { "1", "", "Internal", "0:01:30" },
          new[] { "2", "1001", "Inbound", "0:03:05" }, new[] { "1", "", "Inbound", "0:03:05" },
          new[] { "2", "1003", "Outbound", "0:05:00" }, new[] { "1", "", "Outbound", "0:05:00" }, new[] { "0", "", "", "0:09:35" } },
        TestDb.Rows(engine.DataSet.Tables["master"], "SYS_LEVEL", "CALLID", "CALL_DIRECTION_Formatted", "DURATION_Formatted_xx_Sum"));
    }

    [Fact]
    public void FootersOnSessionColumnsAggregateAndLabelTheirCallElement()
    {
      var builder = new ReportBuilder(Template(FirstCall), new LicensedCdrEngine()) { PreviewControl = new PreviewControl() };
      Assert.True(builder.RetrieveDataFromDB());
      Assert.True(builder.BuildReportPreview());

      // The title, the header, the first session (call 1001 at 09:00) ... and the footer row.
      var rows = builder.PreviewControl.Report.PreparedPages.Single().Rows;
      Assert.Equal(new[] { "Minimum", rows[2].Cells[1] }, rows.Last().Cells);
    }

    [Fact]
    public void TheDataViewShowsGroupsCallsSessionsAndTotals()
    {
      var builder = RetrievedReport(out var engine);
      var treeView = new TreeViewAdv();
      Assert.True(builder.FillTreeView(treeView));

      var columns = engine.Template.PlainColumns;
      string Line(NodeHelper n) => n.GetType().Name + ": " + string.Join(" | ", columns.Select(c => n.GetValue(c, NodeGetValueReason.ForDisplay)));
      var nodes = ((TreeDataModel)treeView.Model).Nodes;
      Assert.Equal(new[] { "CDRGroupNode: Internal | ", "CDRTotalNode: Sum | 0:01:30", "CDRGroupNode: Inbound | ", "CDRTotalNode: Sum | 0:03:05",
        "CDRGroupNode: Outbound | ", "CDRTotalNode: Sum | 0:05:00", "CDRTotalNode: Sum | 0:09:35" }, nodes.Select(Line));
      var call = nodes[2].Children.Single();
      Assert.Equal("CDRCallSummaryNode: 5551234 | 0:02:00", Line(call));
      Assert.Equal(new[] { "0:02:00", "0:00:05", "0:01:00" }, call.Children.Select(n => n.GetValue(columns[1], NodeGetValueReason.ForDisplay)));
    }

    [Fact]
    public void ThePreparedReportShowsTheTablesAndExports()
    {
      var builder = RetrievedReport(out var engine);
      builder.PreviewControl = new PreviewControl();
      Assert.True(builder.BuildReportPreview());

      Report report = builder.PreviewControl.Report;
      string[] Page(int i) => report.PreparedPages[i].Rows.Select(r => string.Join(" | ", r.Cells)).ToArray();
      // The summary table on page 1 (after the title), the detail table with its group rows on
      // page 2; each page's footer has the report name and page number (no print date asked).
      Assert.Equal(new[] { " |  | Talk time\n Sum", "Internal |  | 0:01:30", "Inbound |  | 0:03:05", "Outbound |  | 0:05:00", " |  | 0:09:35",
        "Answered calls | Page 1 of 2" }, Page(0).Skip(1));
      Assert.Equal(new[] { "Caller number | Talk time", "Call direction : Internal | ", "202 | 0:01:30", "Sum | 0:01:30",
        "Call direction : Inbound | ", "5551234 | 0:02:00", "5551234 | 0:00:05", "5551234 | 0:01:00", "Sum | 0:03:05",
        "Call direction : Outbound | ", "203 | 0:05:00", "Sum | 0:05:00", "Sum | 0:09:35", "Answered calls | Page 2 of 2" }, Page(1));
      Assert.True(report.Pages[0].Landscape);

      string file = Path.Combine(Path.GetTempPath(), "Answered calls.html");
      new FastReport.Export.Html.HTMLExport().Export(report, file);
      Assert.Contains("<td>5551234</td>", File.ReadAllText(file));
    }
  }
}
