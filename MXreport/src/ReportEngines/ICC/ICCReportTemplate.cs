/*
 * Holds a report template's grand-total, table and chart settings, saves them alongside the base
 * template's XML, and places a GRAND_TOTAL grouped column before generation. LoadFromXElement
 * creates Charts and adds a default chart when the XML has none, so it must run before ICCChart or
 * ShowChart are read; ToXElement writes the same element names it reads back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using MXreport.Controls;
using MXreport.TemplateElements;
using Cyronex.ReportBuilder;
using Cyronex.Utils;

namespace MXreport.ReportEngines.ICC {
  class ICCReportTemplate : ReportTemplate {
    internal bool ShowGrandTotal { get; set; }
    internal bool ShowTable { get; set; }
    internal bool ChartPageBreak { get; set; }
    internal ICCChartOptions ICCChart => Charts.First();
    internal ChartCollection Charts { get; private set; }
    internal bool ShowChart => ICCChart.Type != ChartType.None;

    /// <summary>
    /// Chart settings pass only with a category, at least one column, and a subcolumn found for
    /// every column; the first failed check returns false.
    /// </summary>
    internal bool VerifyChartSettings() {
      if (ICCChart.Category == null)
        return false;

      if (ICCChart.Columns.Count == 0)
        return false;

      foreach (var col in ICCChart.Columns) {
        if (ICCChart.GetSubcolumn(col) == null)
          return false;
      }
      return true;
    }

    public override void BeforeReportGeneration() {
      base.BeforeReportGeneration();

      // Keeps the grand total as the first grouped column: inserts it at index 0 when enabled and
      // absent, removes it when disabled, otherwise moves it to index 0 if it sits elsewhere.
      var col = GroupedColumns.FindColumnByAlias("GRAND_TOTAL");
      if (col == null) {
        if (ShowGrandTotal) {
          col = new ReportColumn(ReportType.FindElementByAlias("GRAND_TOTAL"), this) {
            Grouped = true
          };
          GroupedColumns.Insert(0, col);
        }
      } else {
        if (!ShowGrandTotal) {
          GroupedColumns.Remove(col);
        } else {
          Debug.Assert(col != null);
          int curIndex = GroupedColumns.IndexOf(col);
          if (curIndex != 0)
            ListUtils.Move<ReportColumn>(GroupedColumns, curIndex, 0);
        }
      }
    }

    protected override XElement ToXElement() {
      XElement xTemplate = base.ToXElement();
      xTemplate.Add(new XElement("ShowGrandTotal", ShowGrandTotal));
      // The ShowTable flag is stored under the element name DisplaySmartTable, which
      // LoadFromXElement reads back.
      xTemplate.Add(new XElement("DisplaySmartTable", ShowTable));
      xTemplate.Add(new XElement("ChartPageBreak", ChartPageBreak));
      xTemplate.Add(Charts.ToXElement());
      return xTemplate;
    }

    protected override void LoadFromXElement(XElement xTemplate) {
      base.LoadFromXElement(xTemplate);
      // Each flag becomes true when its element is absent from the XML.
      ShowGrandTotal = XmlUtils.SafeElementBool(xTemplate, "ShowGrandTotal", true);
      ShowTable = XmlUtils.SafeElementBool(xTemplate, "DisplaySmartTable", true);
      ChartPageBreak = XmlUtils.SafeElementBool(xTemplate, "ChartPageBreak", true);

      Charts = ChartCollection.FromXElement(xTemplate.Element("Charts"), this);
      if (Charts.Count == 0) {
        Charts.Add(new ICCChartOptions(this));
      }
    }

    public override ReportTemplateProperties CreatePropertiesControl() {
      return new ICCReportTemplateProperties();
    }

    protected override SqlQueryBuilder CreateSqlQueryBuilder(Query q) {
      return new ICCSqlQueryBuilder(q, this);
    }
  }
}
