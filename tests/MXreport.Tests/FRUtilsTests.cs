/*
 * Tests the FRUtils extensions on FastReport reports: lookup of an object by a slash-separated
 * name path, lookup of a table row by name, and the helpers that add a band holding a subreport
 * whose page carries the real band. Most tests start from the shared Layout via LoadReport; the
 * band tests then prepare the report and compare the printed rows.
 */
using System.Data;
using System.IO;
using System.Linq;
using Cyronex.FRUtils;
using FastReport;
using FastReport.Table;
using FastReport.Utils;
using Xunit;

namespace MXreport.Tests
{
  public class FRUtilsTests
  {
    /// <summary>
    /// Two rows are both named Row_Data, the second one empty, and the DataBand has no DataSource,
    /// so it prints once.
    /// </summary>
    const string Layout =
      "<Report><ReportPage Name=\"Page\"><DataBand Name=\"Data\">" +
      "<TableObject Name=\"Table\"><TableColumn Name=\"Col\"/>" +
      "<TableRow Name=\"Header\"><TableCell Name=\"Title\" Text=\"Calls\"/></TableRow>" +
      "<TableRow Name=\"Row_Data\"><TableCell Name=\"Value\" Text=\"[calls.Number]\"/></TableRow>" +
      "<TableRow Name=\"Row_Data\"/>" +
      "</TableObject></DataBand></ReportPage></Report>";

    /// <summary>
    /// Loads Layout from its UTF-8 bytes, so each test gets a fresh report.
    /// </summary>
    static Report LoadReport()
    {
      var report = new Report();
      using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(Layout)))
        report.Load(stream);
      return report;
    }

    [Fact]
    public void FindObjectRecursivelyFollowsTheSlashPathAndStopsAtAMissingName()
    {
      Report report = LoadReport();

      var cell = report.FindObjectRecursively("Page/Table/Row_Data/Value") as TableCell;

      Assert.Equal("[calls.Number]", cell.Text);
      // A single-segment path gives the same object as the plain FindObject.
      Assert.Same(report.FindObject("Page"), report.FindObjectRecursively("Page"));
      Assert.Null(report.FindObjectRecursively("Page/Missing/Value"));
      // Header holds only the cell Title, so asking it for Value gives null.
      Assert.Null(report.FindObjectRecursively("Page/Table/Header/Value"));
    }

    [Fact]
    public void FindRowGivesTheFirstRowOfThatNameOrMinusOne()
    {
      var table = (TableObject)LoadReport().FindObjectRecursively("Page/Table");

      // Header is row 0, so 1 is the first of the two Row_Data rows; the lookup is case-sensitive.
      Assert.Equal(1, table.Rows.FindRow("Row_Data"));
      Assert.Equal(-1, table.Rows.FindRow("row_data"));
    }

    [Fact]
    public void NewDataBandPrintsWhatIsPutOnItOnceThroughASubreportPage()
    {
      Report report = LoadReport();
      var data = new DataTable("calls");
      data.Columns.Add("Number", typeof(int));
      data.Rows.Add(7);
      data.Rows.Add(8);
      report.RegisterData(new DataSet { Tables = { data } });
      var page = (ReportPage)report.FindObjectRecursively("Page");

      // The new band gets a child named "subreport" whose page is added to the report as Pages[1].
      DataBand band = report.NewDataBand(page, "ExtraBand");
      band.AddChild(new TextObject { Text = "Total: 2" });
      report.Prepare();

      Assert.Same(band, page.FindObject("ExtraBand"));
      Assert.Equal(Units.Centimeters, band.Height);
      var subreport = (SubreportObject)band.FindObject("subreport");
      Assert.Same(report.Pages[1], subreport.ReportPage);
      Assert.Equal(Units.Centimeters, subreport.ReportPage.ChildObjects.OfType<DataBand>().Single().Height);
      // Header "Calls", the value row showing 7, the empty Row_Data row, then the added band's
      // text, each printed once.
      Assert.Equal(new[] { "Calls", "7", "", "Total: 2" }, report.PreparedPages.Single().Rows.Select(r => string.Join("|", r.Cells)));
    }

    [Fact]
    public void PageOneStartsWithTheTitleAndADataBandWithoutRowsPrintsNone()
    {
      var report = new Report();
      const string layout = "<Report><ReportPage Name=\"Page\">" +
        "<PageHeaderBand Name=\"Head\"><TextObject Name=\"Caption\" Text=\"Number\"/></PageHeaderBand>" +
        "<ReportTitleBand Name=\"Title\"><TextObject Name=\"Name\" Text=\"Calls\"/></ReportTitleBand>" +
        "<DataBand Name=\"Data\" DataSource=\"calls\"><TextObject Name=\"Value\" Text=\"[calls.Number]\"/></DataBand>" +
        "</ReportPage></Report>";
      using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(layout)))
        report.Load(stream);
      var data = new DataTable("calls");
      data.Columns.Add("Number", typeof(int));
      report.RegisterData(new DataSet { Tables = { data } });

      report.Prepare();

      // The title band is declared after the page header yet prints above it, and the empty calls
      // table adds no rows.
      Assert.Equal(new[] { "Calls", "Number" }, report.PreparedPages.Single().Rows.Select(r => string.Join("|", r.Cells)));
    }

    [Fact]
    public void NewReportTitleBandGivesOnlyTheWrapperBandItsHeight()
    {
      var report = new Report();
      var page = new ReportPage();
      report.AddChild(page);

      ReportTitleBand band = FRUtils.NewReportTitleBand(report, page);

      Assert.Same(page, band.Parent);
      // The wrapper band stays at height 0 and the 1 cm goes to the title band inside the
      // subreport page.
      Assert.Equal(0, band.Height);
      var subreport = band.ChildObjects.OfType<SubreportObject>().Single();
      Assert.Same(report.Pages[1], subreport.ReportPage);
      Assert.Equal(Units.Centimeters, subreport.ReportPage.ChildObjects.OfType<ReportTitleBand>().Single().Height);
    }
  }
}
