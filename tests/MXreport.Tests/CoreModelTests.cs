/*
 * Tests of SmartTable's sort, distinct, join, union and column handling on small in-memory tables,
 * and a load–save round trip of two .zrt templates against the test database's schema. Each table
 * test builds its input with Table and reads the rows back with Values, so expected rows are plain
 * arrays in column order. The template test registers the CDR and ICC template types before
 * loading and writes only to temporary files, which it deletes afterwards.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MXreport.TemplateElements;
using MXreport.Types;
using Xunit;

namespace MXreport.Tests
{
  public class SmartTableTests
  {
    /// <summary>
    /// Columns come as one comma-separated string and are all typed object, so ints, strings and
    /// DBNull fit any cell; each row array must list its values in column order.
    /// </summary>
    static SmartTable Table(string columns, params object[][] rows)
    {
      var t = new SmartTable();
      foreach (var c in columns.Split(','))
        t.Columns.Add(c, typeof(object));
      foreach (var r in rows)
        t.Rows.Add(r);
      return t;
    }

    static object[][] Values(SmartTable t) => t.Rows.Select(r => r.ItemList.ToArray()).ToArray();

    [Fact]
    public void SortIsStableOnSeveralColumnsWithNullsFirst()
    {
      var t = Table("G,N,ID", new object[] { 2, "b", 1 }, new object[] { 1, "z", 2 }, new object[] { 2, DBNull.Value, 3 },
        new object[] { 1, "a", 4 }, new object[] { 2, "b", 5 });
      t.Sort("G,N");
      // Trace: G=1 holds IDs 2 ("z") and 4 ("a"), so 4 comes before 2; G=2 holds 1 ("b"), 3 (null)
      // and 5 ("b"), so the null goes first and the two "b" rows keep their order, giving
      // 4,2,3,1,5.
      Assert.Equal(new object[] { 4, 2, 3, 1, 5 }, t.Rows.Select(r => r["ID"]).ToArray());
      // Names are not trimmed, so " N" is looked up as written and is not found.
      Assert.Throws<SmartColumnNotFoundException>(() => t.Sort("G, N"));
    }

    [Fact]
    public void DistinctKeepsOneSortedRowOfTheKeyColumnsPerKey()
    {
      var t = Table("GROUP,CALLID,SESSIONID", new object[] { "B", 7L, 1L }, new object[] { "A", 5L, 0L },
        new object[] { "B", 7L, 2L }, new object[] { "A", 5L, 3L }, new object[] { "B", 8L, 4L });
      t.Distinct("CALLID,GROUP");
      // Only the key columns remain, in the order named; SESSIONID is dropped, and the two (5,A)
      // rows and the two (7,B) rows each collapse to one.
      Assert.Equal(new[] { new object[] { 5L, "A" }, new object[] { 7L, "B" }, new object[] { 8L, "B" } }, Values(t));
    }

    [Fact]
    public void JoinTableIsAnInnerJoinWithTheLeftColumnsFirst()
    {
      var left = Table("G_GROUP,G_CALLID", new object[] { "A", 5L }, new object[] { "B", 7L }, new object[] { "C", 9L });
      var right = Table("CALLID,SESSIONID", new object[] { 7L, 1L }, new object[] { 5L, 2L }, new object[] { 6L, 3L },
        new object[] { DBNull.Value, 4L }, new object[] { 7L, 5L });
      // The rows follow the right table's order: 7 matches B, 5 matches A, while 6 and the null
      // key match nothing, and the second 7 matches B again.
      var joined = SmartTable.JoinTable(left, right, "G_CALLID", "CALLID");
      Assert.Equal("G_GROUP,G_CALLID,CALLID,SESSIONID", string.Join(",", joined.Columns.Select(c => c.ColumnName)));
      Assert.Equal(new[] { new object[] { "B", 7L, 7L, 1L }, new object[] { "A", 5L, 5L, 2L }, new object[] { "B", 7L, 7L, 5L } },
        Values(joined));
    }

    [Fact]
    public void UnionTablesKeepsTheKeyColumnsOfEveryTable()
    {
      var calls = new SmartTable();
      calls.Columns.Add("Agent", typeof(string));
      calls.Columns.Add("SYS_GROUP_ID", typeof(long));
      calls.Columns.Add("SYS_VALUE", typeof(long));
      calls.Rows.Add(new object[] { "Ann", 1L, 10L });
      var queue = new SmartTable();
      queue.Columns.Add("SYS_GROUP_ID", typeof(long));
      queue.Rows.Add(new object[] { 2L });

      // The null table is skipped, and SYS_VALUE is dropped because it is not a key column; queue
      // has no Agent, so its row gets DBNull there.
      var union = SmartTable.UnionTables(new[] { calls, null, queue }, "Agent,SYS_GROUP_ID");

      Assert.Equal(new[] { typeof(string), typeof(long) }, union.Columns.Select(c => c.DataType).ToArray());
      Assert.Equal(new[] { new object[] { "Ann", 1L }, new object[] { DBNull.Value, 2L } }, Values(union));
    }

    [Fact]
    public void ColumnChangesReachEveryRow()
    {
      var t = Table("A,B", new object[] { 1, 2 }, new object[] { 3, 4 });
      t.Columns.Insert(new DataColumn("SLICE", typeof(DateTime)), 0);
      t.AddColumnDef("SYS_VALUE", typeof(long), 0);
      // A already exists, so the expected rows keep its int values 1 and 3, while the new
      // SYS_VALUE fills every existing row with its default 0L.
      t.AddColumnDef("A", typeof(long), 9);
      t.Columns.Remove("B");
      Assert.Equal(new[] { new object[] { DBNull.Value, 1, 0L }, new object[] { DBNull.Value, 3, 0L } }, Values(t));
      Assert.Equal(0L, t.NewRow()["SYS_VALUE"]);
      Assert.Equal(3, t.CreateDataTable().Columns.Count);
    }
  }

  public class ReportTemplateFileTests
  {
    [Theory]
    [InlineData("cdr.zrt", "CDR", "START_TIME,CALLER,RECIPIENT,DIRECTION,DURATION")]
    [InlineData("icc.zrt", "ICC", "ACD_GROUP,CALLS")]
    public void ZrtTemplateLoadsAndSavesBackTheSame(string file, string reportType, string columns)
    {
      // Report types are registered by the engine classes' full names, looked up by reflection in
      // ReportTemplate's assembly.
      foreach (var t in new[] { (ReportTypeEnum.CDR, "CDR.CDRReportTemplate"), (ReportTypeEnum.ICC, "ICC.ICCReportTemplate") })
        ReportTemplate.RegisterReportType(t.Item1, typeof(ReportTemplate).Assembly.GetType("MXreport.ReportEngines." + t.Item2));
      var conn = new MXConnection
      {
        ConnectionId = "CoreModelTests", UseExternalArchive = true, MySqlHost = TestDb.Host, MySqlPort = TestDb.Port,
        MySqlUser = TestDb.User, MySqlPassword = TestDb.Password, MySqlDb = TestDb.Database
      };
      Schema schema = Schema.GetOrCreate(conn, 170);

      var template = ReportTemplate.CreateFromFile(GlobalConstants.InternalDataPath + file, schema);
      Assert.Equal(reportType, template.ReportType.Name);
      Assert.Equal(columns, string.Join(",", template.AllColumns.Select(c => c.Element.Name)));
      Assert.Equal("GLOBAL_DATE_SPAN", template.Conditions.GetGlobalDateFrameClause().Element.Name);

      string a = Path.GetTempFileName(), b = Path.GetTempFileName();
      try
      {
        // The default page settings need a printer, which the test machine lacks.
        template.UseDefaultPageSettings = false;
        template.PaperSize = new System.Drawing.Printing.PaperSize("A4", 827, 1169);
        template.PlainColumns.First().DisplayName = "Renamed";
        template.SaveAs(a, false);
        var loaded = ReportTemplate.CreateFromFile(a, schema);
        Assert.Equal("Renamed", loaded.PlainColumns.First().DisplayName);
        Assert.Equal(1169, loaded.PaperSize.Height);
        loaded.SaveAs(b, false);
        // Saving a freshly loaded copy must yield the same XML as the first save.
        Assert.True(XNode.DeepEquals(XDocument.Load(a), XDocument.Load(b)));

        // Margins set under the default page settings are read and saved as they are, and come
        // back when the defaults are turned off.
        loaded.UseDefaultPageSettings = true;
        loaded.Margins = new System.Drawing.Printing.Margins(10, 20, 30, 40);
        // With default page settings on, Left reads 50 rather than the 10 just set.
        Assert.Equal(50, loaded.Margins.Left);
        loaded.SaveAs(b, false);
        var kept = ReportTemplate.CreateFromFile(b, schema);
        kept.UseDefaultPageSettings = false;
        // Once the defaults are off, the margins saved under them come back unchanged.
        Assert.Equal(new System.Drawing.Printing.Margins(10, 20, 30, 40), kept.Margins);
      }
      finally
      {
        File.Delete(a);
        File.Delete(b);
      }
    }
  }
}
