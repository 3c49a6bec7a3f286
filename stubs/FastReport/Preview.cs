// Stand-in for the FastReport report engine: the preview control, showing a prepared report's
// pages as a read-only grid of its text cells.
using System.Linq;
using System.Windows.Forms;
using FastReport.Utils;

namespace FastReport.Preview
{
    public class PreviewControl : UserControl
    {
        readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            RowHeadersVisible = false,
            ColumnHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
            AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells,
        };

        public PreviewControl()
        {
            grid.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            Controls.Add(grid);
        }

        /// <summary>The report shown (set by Report.Preview).</summary>
        public Report Report { get; internal set; }
        public PreviewButtons Buttons { get; set; }
        public UIStyle UIStyle { get; set; }

        /// <summary>Shows the prepared pages of Report, a "Page n" line above each.</summary>
        public void ShowPrepared()
        {
            grid.Rows.Clear();
            grid.ColumnCount = System.Math.Max(1, Report.PreparedPages.SelectMany(p => p.Rows).Select(r => r.Cells.Length).DefaultIfEmpty(1).Max());
            for (int i = 0; i < Report.PreparedPages.Count; i++)
            {
                grid.Rows.Add("Page " + (i + 1));
                foreach (PreparedRow row in Report.PreparedPages[i].Rows)
                    grid.Rows.Add(row.Cells);
            }
        }
    }
}
