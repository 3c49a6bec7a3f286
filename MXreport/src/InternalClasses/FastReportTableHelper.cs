using System.Globalization;
using System.Linq;
using Cyronex.FRUtils;
using FastReport;
using FastReport.Table;
using FastReport.Utils;
using MXreport.TemplateElements;

namespace MXreport.InternalClasses
{
    /// <summary>
    /// Builds the named rows of a report table (headers, data, padding, group headers and footers)
    /// for a ManualBuild handler to print by name. Cells take the styles of the loaded .frx.
    /// </summary>
    class FastReportTableHelper
    {
        readonly TableObject table;
        readonly ReportTemplate template;
        readonly string cellNamePrefix;
        int cellCount;
        ReportFooter footer;

        public FastReportTableHelper(TableObject table, ReportTemplate template, string cellNamePrefix)
        {
            this.table = table;
            this.template = template;
            this.cellNamePrefix = cellNamePrefix;
        }

        public string CreateUniqueCellName()
        {
            return cellNamePrefix + ++cellCount;
        }

        /// <summary>The style of that name in the loaded report, or null.</summary>
        public Style StyleByName(string name)
        {
            return table.Report.Styles.FirstOrDefault(s => s.Name == name);
        }

        /// <summary>A row with one cell of that style per field; the caller adds it to the table.</summary>
        public TableRow CreateRow(string rowName, string styleName, string[] fields)
        {
            TableRow row = new TableRow { Name = rowName, AutoSize = true };
            Style style = StyleByName(styleName);
            foreach (string field in fields)
            {
                TableCell cell = new TableCell { Name = CreateUniqueCellName(), Text = field };
                cell.ApplyStyle(style);
                row.AddChild(cell);
            }
            return row;
        }

        /// <summary>The header row becomes row 0, which the master table prints first.</summary>
        public TableRow InsertMasterTableHeader(string[] titles, HorzAlign align)
        {
            TableRow row = CreateRow("Row_Header", "TableHeader", titles);
            foreach (TableCell cell in row.ChildObjects)
                cell.HorzAlign = align;
            table.Rows.Insert(0, row);
            return row;
        }

        public TableRow InsertDetailTableHeader(string[] titles)
        {
            TableRow row = CreateRow("Detail_Row_Header", "TableHeader", titles);
            table.Rows.Insert(0, row);
            return row;
        }

        public TableRow AddDataRow(string[] fields)
        {
            TableRow row = CreateRow("Row_Data", "DataCell", fields);
            table.Rows.Add(row);
            return row;
        }

        public string GetPaddingRowName(float heightCm)
        {
            return "Row_Padding_" + heightCm.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>An empty row of that height (in centimetres).</summary>
        public void AddPaddingRow(float heightCm)
        {
            table.Rows.Add(new TableRow { Name = GetPaddingRowName(heightCm), Height = heightCm * Units.Centimeters });
        }

        /// <summary>The index of the row of that name, -1 if there is none.</summary>
        public int FindRow(string rowName)
        {
            return table.Rows.FindRow(rowName);
        }

        /// <summary>Prints the row of that name with all its columns.</summary>
        public void PrintRow(string rowName)
        {
            table.PrintRow(FindRow(rowName));
            table.PrintColumns();
        }

        /// <summary>
        /// Frames a block of rows printed from this row: left and right lines on the outer cells,
        /// the top line when it is the block's first row, the bottom line when it is the last.
        /// </summary>
        public void CreateBorderCell(TableRow row, bool first, bool last)
        {
            for (int i = 0; i < table.ColumnCount; i++)
                row[i].Border.Lines = (i == 0 ? BorderLines.Left : BorderLines.None) | (i == table.ColumnCount - 1 ? BorderLines.Right : BorderLines.None)
                    | (first ? BorderLines.Top : BorderLines.None) | (last ? BorderLines.Bottom : BorderLines.None);
        }

        /// <summary>The footer lines (one per aggregate function, compacted) that AddGroup gives each group.</summary>
        public void GenerateFooterDescr()
        {
            footer = new ReportFooter(template);
            footer.CompactLines();
        }

        /// <summary>
        /// Adds the header row (headerText across the table) and the footer rows of a group level;
        /// Int32.MaxValue is the grand total. Footer cells show the aggregates of the current
        /// master row, or the line's label in a column with a footer label.
        /// </summary>
        public void AddGroup(int level, string headerText)
        {
            TableRow header = CreateRow(GroupHeaderRowName(level), "GroupHeader", new[] { headerText });
            header[0].ColSpan = table.ColumnCount;
            table.Rows.Add(header);
            for (int i = 0; i < footer.Lines.Count; i++)
            {
                ReportFooter.Line line = footer.Lines[i];
                string[] fields = table.Columns.Cast<TableColumn>().Select(c => template.PlainColumns.FirstOrDefault(p => p.ColumnAlias == c.Name))
                    .Select(c => c == null ? null : line.FindCell(c))
                    .Select(cell => cell == null ? "" : cell.FunctionInfo.Type == AggregateFunctions.Label ? line.Label : "[master." + cell.SourceColumnName + "]")
                    .ToArray();
                table.Rows.Add(CreateRow(GroupFooterRowName(level, i), "GroupFooter", fields));
            }
        }

        public void PrintGroupHeader(int level)
        {
            PrintRow(GroupHeaderRowName(level));
        }

        public void PrintGroupFooter(int level)
        {
            for (int i = 0; i < footer.Lines.Count; i++)
                PrintRow(GroupFooterRowName(level, i));
        }

        static string GroupHeaderRowName(int level)
        {
            return "Row_Group_" + level + "_Header";
        }

        static string GroupFooterRowName(int level, int line)
        {
            return "Row_Group_" + level + "_Footer_" + line;
        }
    }
}
