/*
 * Holds the chart settings for a report template and converts them to and from XML. A Chart
 * element is read into an options object whose data columns are alias and function pairs. Each
 * pair is resolved against the template's plain columns by matching header cells, while the
 * category is resolved against the grouped columns on every read. When written back, data columns
 * that no longer resolve are dropped and the category is written by its current alias.
 * ChartCollection reads and writes a list of these options under a Charts element.
 */
using MXreport.ReportDataView;
using MXreport.TemplateElements;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyronex.ReportBuilder;
using Cyronex.Utils;

namespace MXreport.ReportEngines.ICC {

    internal class ICCChartOptions {
        internal ChartType Type { get; set; }
        internal string CategoryName { get; set; }
        internal bool SingleChart { get; set; }
        internal ChartSeries MainSeries { get; set; }
        internal ChartSize Size { get; set; }

        private List<ICCChartColumn> columns = new List<ICCChartColumn>();

        /// <summary>
        /// These defaults are also what FromXElement returns for a null element: no chart type,
        /// category as the main series, small size and multiple charts.
        /// </summary>
        internal ICCChartOptions(ReportTemplate rt) {
            Type = ChartType.None;
            MainSeries = ChartSeries.Category;
            Size = ChartSize.Small;
            SingleChart = false;
            Template = rt;
        }

        internal List<ICCChartColumn> Columns { get { return columns; } }

        internal Subcolumn GetSubcolumn(int index) { return GetSubcolumn(Columns[index]); }

        /// <summary>
        /// Plain columns sharing the alias are tried in template order. The first one whose last
        /// header row holds a cell built from this alias, function and that column's id wins, and
        /// null is returned when none match.
        /// </summary>
        internal Subcolumn GetSubcolumn(ICCChartColumn chartColumn) {
            ReportColumnExtender[] exs = Template.PlainColumns
                .Where(c => c.ColumnAlias == chartColumn.ColumnAlias)
                .Select(c => c.Extender).ToArray();

            if (exs == null || exs.Length == 0)
                return null;

            foreach (ReportColumnExtender ex in exs) {
                // Only the last header row is searched, so cells in higher header rows never
                // match.
                ColumnHeaderCell[] headers = ex.HeaderRows.Last().Cells
                  .Where(c => chartColumn.MatchedCell(c, ex.ReportColumn.ColumnId)).ToArray();

                if (headers.Length > 0)
                    return new Subcolumn(ex.ReportColumn, headers.First());
            }
            return null;
        }


        /// <summary>
        /// Resolved on each read by matching the grouped column's alias or element name; null when
        /// CategoryName is empty or nothing matches.
        /// </summary>
        internal ReportColumn Category {
            get { return
                 string.IsNullOrEmpty(CategoryName) ? null :
                 Template.GroupedColumns.Find(c => c.ColumnAlias == CategoryName || c.Element.Name == CategoryName);
            }
        }

        internal ReportTemplate Template { get; private set; }


        /// <summary>
        /// The alias is the text before the first '$' and the postfix is the text after the last
        /// one, so anything in between is dropped. For example, "Sales$Sum$2" gives "Sales" and
        /// "2", and "Sales" gives "Sales" and an empty postfix.
        /// </summary>
        internal static void SplitDataColumnName(string dataColumnName, out string columnAlias, out string postfix) {
            int index = dataColumnName.IndexOf('$');

            if (index < 0) {
                columnAlias = dataColumnName;
                postfix = string.Empty;
            }
            else {
                columnAlias = dataColumnName.Substring(0, index);
                postfix = dataColumnName.Substring(dataColumnName.LastIndexOf('$') + 1);
            }
        }

        internal static ICCChartOptions FromXElement(XElement xChart, ReportTemplate rt) {
            ICCChartOptions ch = new ICCChartOptions(rt);
            ch.Template = rt;

            if (xChart == null)
                return ch;

            ch.Type = xChart.SafeAttributeEnum<ChartType>("Type");
            ch.CategoryName = xChart.SafeAttribute("Category");
            ch.SingleChart = xChart.SafeAttributeBool("SingleChart");
            ch.MainSeries = xChart.SafeAttributeEnum<ChartSeries>("MainSeries");
            ch.Size = xChart.SafeAttributeEnum<ChartSize>("Size");

            // Data columns are added in document order and are not checked against the template
            // here; stale ones are only filtered out when the options are written.
            foreach (XElement xColumn in xChart.Elements("DataColumn")) {
                ICCChartColumn chartColumn = new ICCChartColumn(xColumn.SafeAttribute("ColumnAlias"),
                 xColumn.SafeAttribute("FunctionAlias"), xColumn.SafeAttribute("Title"));
                ch.columns.Add(chartColumn);
            }

            return ch;
        }

        internal XElement ToXElement() {
            XElement xChart = new XElement("Chart",
                new XAttribute("Type", Type),
                new XAttribute("Category", Category != null ? Category.ColumnAlias : string.Empty),
                new XAttribute("SingleChart", SingleChart),
                new XAttribute("MainSeries", MainSeries),
                new XAttribute("Size", Size));


            // Filtering through GetSubcolumn means that reading and then writing the options
            // removes any data columns whose header cells are gone from the template.
            foreach (ICCChartColumn chartColumn in Columns.Where(c => GetSubcolumn(c) != null)) {
                xChart.Add(new XElement("DataColumn",
                    new XAttribute("ColumnAlias", chartColumn.ColumnAlias),
                    new XAttribute("FunctionAlias", chartColumn.FunctionAlias),
                    new XAttribute("Title", chartColumn.Title)));
            }

            return xChart;
        }
    }

    internal class ICCChartColumn {
        internal string ColumnAlias { get; set; }
        internal string FunctionAlias { get; set; }
        internal string Title { get; set; }

        internal bool MatchedCell(ColumnHeaderCell cell, int columnId) {
            return cell.DataColumnName == ReportColumnExtender.GetFullColumnName(ColumnAlias, FunctionAlias, columnId);
        }

        internal ICCChartColumn() { }
        internal ICCChartColumn(string columnAlias, string functionAlias, string title) {
            ColumnAlias = columnAlias;
            FunctionAlias = functionAlias;
            Title = title;
        }
    }

    internal class ChartCollection : List<MXreport.ReportEngines.ICC.ICCChartOptions> {

        /// <summary>
        /// A null element yields an empty collection, and charts keep the order of their Chart
        /// elements.
        /// </summary>
        internal static ChartCollection FromXElement(XElement xCharts, ReportTemplate rt) {
            ChartCollection cc = new ChartCollection();

            if (xCharts != null) {
                foreach (XElement xChart in xCharts.Elements("Chart"))
                    cc.Add(ICCChartOptions.FromXElement(xChart, rt));
            }

            return cc;
        }

        internal XElement ToXElement() {
            XElement xCharts = new XElement("Charts");
            foreach (ICCChartOptions ch in this)
                xCharts.Add(ch.ToXElement());

            return xCharts;
        }
    }
}
