using System;
using System.Data;
using System.IO;
using System.Linq;
using Cyronex.UI.Tree;
using FastReport;
using FastReport.Preview;
using MXreport.ReportDataView;
using MXreport.Types;
using Xunit;

namespace MXreport.Tests
{
  /// <summary>
  /// ICC (call-centre) reports end to end on the test database's calls, presences, queue sizes and
  /// callback requests of yesterday, driven through ReportBuilder. The templates are saved as
  /// ".parent_zrt", the one kind of ICC template the code builds without an ICC licence (the MX
  /// stand-in grants none).
  /// </summary>
  public class IccReportTests
  {
    const string ByGroupAndAgent = @"<Template ReportViews='Summary' PageOrientation='Landscape' ShowPageNumbers='true' ShowPrintDate='false'
        ShowReportName='false' UseDefaultPageSettings='true' Title='Call centre' ReportType='ICC'>
      <Columns>
        <Column Name='ACD_GROUP' Grouped='true' />
        <Column Name='AGENT' Grouped='true' />
        <Column Name='CALLS' />
        <Column Name='PRESENCE_IDLE' />
        <Column Name='QUEUESIZE' />
        <Column Name='CALLBACK_REQUESTS' />
      </Columns>
      <Chart Type='None' />
      <Conditions><Group Name='A' LogicalOperator='loNone'><Clauses>
        <Clause LogicalOperator='loNone' UseAsParameter='true' Element='GLOBAL_DATE_SPAN' Operator='relativeDate'><Values><Value>Yesterday</Value></Values></Clause>
      </Clauses><ChildGroups /></Group></Conditions>
    </Template>";

    static IccReportTests()
    {
      TestDb.LogInToMxStandIn();
      Directory.CreateDirectory(GlobalConstants.RootReportsPath);
      GD.Instance.LoadData();
    }

    /// <summary>The builder of the template, with its data retrieved into <paramref name="data"/>.</summary>
    static ReportBuilder Retrieved(out DataSet data, string xml = ByGroupAndAgent)
    {
      string path = Path.Combine(Path.GetTempPath(), "Call centre.parent_zrt");
      File.WriteAllText(path, xml);
      var engine = new ReportEngines.ICC.ICCEngine();
      var builder = new ReportBuilder(ReportTemplate.CreateFromFile(path, GD.Instance.Schema), engine);
      Assert.True(builder.RetrieveDataFromDB());
      data = engine.DataSet;
      return builder;
    }

    [Fact]
    public void CallsPresenceQueueAndCallbacksAreTotalledPerGroupAndAgent()
    {
      Retrieved(out var data);
      // Calls by direction, available seconds, the longest queue and the callback requests. A call
      // without an agent (the abandoned one) counts for its group only, calls without a group
      // (internal ones) for the grand total only; queues and callbacks belong to no agent.
      Assert.Equal(new[] {
          new[] { "0", "", "", "3", "1", "4", "33300", "1", "2" },
          new[] { "1", "Sales", "", "1", "0", "1", "33300", "1", "1" },
          new[] { "2", "Sales", "Alice Agent", "1", "0", "1", "18000", "0", "0" },
          new[] { "2", "Sales", "Bob Agent", "0", "0", "0", "15300", "0", "0" },
          new[] { "1", "Support", "", "1", "1", "2", "15300", "1", "1" },
          new[] { "2", "Support", "Bob Agent", "0", "0", "0", "15300", "0", "0" },
          new[] { "2", "Support", "Carol Supervisor", "0", "1", "1", "0", "0", "0" } },
        TestDb.Rows(data.Tables["icc"], "SYS_LEVEL", "ACD_GROUP", "AGENT", "CALLS$id_01$Inbound", "CALLS$id_01$Outbound", "CALLS$id_01$Total",
          "PRESENCE_IDLE$id_02$COMPOSED_OF_DURATION", "QUEUESIZE$id_03$Max", "CALLBACK_REQUESTS"));
    }

    [Fact]
    public void AGrandTotalColumnSavedLastStillTotalsOutermost()
    {
      Retrieved(out var data);
      Retrieved(out var grandTotalLast, ByGroupAndAgent.Replace("<Column Name='CALLS' />", "<Column Name='GRAND_TOTAL' Grouped='true' /><Column Name='CALLS' />"));
      Assert.Equal(TestDb.Rows(data.Tables["icc"], "SYS_LEVEL", "ACD_GROUP", "AGENT", "CALLS$id_01$Total"),
        TestDb.Rows(grandTotalLast.Tables["icc"], "SYS_LEVEL", "ACD_GROUP", "AGENT", "CALLS$id_01$Total"));
    }

    [Fact]
    public void TalkTimeGivesEachAgentsHandlingTimeFromTheCallsAndTheWrapUp()
    {
      Retrieved(out var data, ByGroupAndAgent.Replace("<Column Name='QUEUESIZE' />", "<Column Name='TALK_TIME' />"));
      // (Talk + hold + wrap-up) per call of each direction: Alice's inbound call 120 s, on hold 10 s,
      // then 300 s in wrap-up; Carol's outbound call 300 s.
      Assert.Equal(new[] { new[] { "Alice Agent", "300", "430", "0", "430" }, new[] { "Bob Agent", "0", "0", "0", "0" },
          new[] { "Bob Agent", "0", "0", "0", "0" }, new[] { "Carol Supervisor", "0", "0", "300", "300" } },
        TestDb.Rows(data.Tables["icc"], "AGENT", "HANDLIG_TIME_WRAPUP", "HANDLIG_TIME_INBOUND", "HANDLIG_TIME_OUTBOUND", "HANDLIG_TIME_TOTAL").Where(r => r[0] != ""));
    }

    [Fact]
    public void TimeSlicesSplitTheFiguresOfEachGroupByHour()
    {
      Retrieved(out var data, ByGroupAndAgent.Replace("'AGENT'", "'TIME_SLICES_Hour'"));
      var hours = TestDb.Rows(data.Tables["icc"], "SYS_LEVEL", "ACD_GROUP", "TIME_SLICES_Hour_Formatted", "CALLS$id_01$Total", "QUEUESIZE$id_03$Max", "CALLBACK_REQUESTS")
        .Where(r => r[0] == "2").ToArray();
      // Every hour of the day for each group, with the figures in the hour they happened.
      Assert.Equal(48, hours.Length);
      Assert.Equal(new[] { new[] { "Sales", "09:00 - 10:00", "1", "1", "0" }, new[] { "Sales", "11:00 - 12:00", "0", "0", "1" },
          new[] { "Support", "10:00 - 11:00", "1", "1", "1" }, new[] { "Support", "11:00 - 12:00", "1", "0", "0" } },
        hours.Where(r => r.Skip(3).Any(v => v != "0")).Select(r => r.Skip(1).ToArray()));
    }

    [Fact]
    public void TheDataViewShowsTheTotalsGroupsAndAgentsInTheExtendersCells()
    {
      var builder = Retrieved(out var data);
      var treeView = new TreeViewAdv();
      Assert.True(builder.FillTreeView(treeView));

      var columns = treeView.Columns.Select(c => c.Helper().ReportColumn).ToList();
      string Line(NodeHelper n) => n.GetType().Name + ": " + string.Join(" | ", columns.Select(c => n.GetValue(c, NodeGetValueReason.ForDisplay)));
      var total = ((TreeDataModel)treeView.Model).Nodes.Single();
      Assert.Equal("ICCGrandTotalNode: Grand Total | 3 1 4 | 12.85 % | 0 1 0.00 | 2", Line(total));
      Assert.Equal(new[] { "ICCGroupNode: Sales | 1 0 1 | 19.27 % | 0 1 0.00 | 1", "ICCGroupNode: Support | 1 1 2 | 8.85 % | 0 1 0.00 | 1" },
        total.Children.Select(Line));
      Assert.Equal(new[] { "ICCLeafNode: Bob Agent | 0 0 0 | 17.71 % | 0 0 0.00 | 0", "ICCLeafNode: Carol Supervisor | 0 1 1 | 0.00 % | 0 0 0.00 | 0" },
        total.Children[1].Children.Select(Line));
      // Two header rows: the column's title over the titles of its cells.
      Assert.Equal(2 * (treeView.Font.Height + 6), treeView.ColumnHeaderHeight);
    }

    [Fact]
    public void ThePreparedReportShowsTheTableAndExports()
    {
      var builder = Retrieved(out var data);
      builder.PreviewControl = new PreviewControl();
      Assert.True(builder.BuildReportPreview());

      Report report = builder.PreviewControl.Report;
      Assert.Equal(new[] { " | Calls |  |  | Available | Queue size |  |  | Callback requests", " | In | Out | Total | % | Min | Max | Avg | ",
          "Grand total | 3 | 1 | 4 | 12.85 % | 0 | 1 | 0.00 | 2", "Sales | 1 | 0 | 1 | 19.27 % | 0 | 1 | 0.00 | 1",
          "Alice Agent | 1 | 0 | 1 | 20.83 % | 0 | 0 | 0.00 | 0", "Bob Agent | 0 | 0 | 0 | 17.71 % | 0 | 0 | 0.00 | 0",
          "Support | 1 | 1 | 2 | 8.85 % | 0 | 1 | 0.00 | 1", "Bob Agent | 0 | 0 | 0 | 17.71 % | 0 | 0 | 0.00 | 0",
          "Carol Supervisor | 0 | 1 | 1 | 0.00 % | 0 | 0 | 0.00 | 0", "Page 1 of 1" },
        report.PreparedPages.Single().Rows.Select(r => string.Join(" | ", r.Cells.Take(9))).SkipWhile(r => !r.Contains("Calls")));
      Assert.True(report.Pages[0].Landscape);

      string file = Path.Combine(Path.GetTempPath(), "Call centre.html");
      new FastReport.Export.Html.HTMLExport().Export(report, file);
      Assert.Contains("<td>Carol Supervisor</td>", File.ReadAllText(file));
    }
  }
}
