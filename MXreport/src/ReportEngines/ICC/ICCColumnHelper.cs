using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyronex.UI.Tree;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC {
	/// <summary>
	/// Column helper of ICC reports: a column with an extender gets the extender's properties and
	/// a header of the extender's header rows, each row's cells sharing the column width equally.
	/// </summary>
	internal class ICCColumnHelper : ColumnHelper {
		public ICCColumnHelper() { }

		protected override void FillProperties() {
			base.FillProperties();
			if (ReportColumn.Extender != null)
				AddProperties(ReportColumn.Extender.GetColumnPropertyTypes());
		}

		private ColumnHeaderRow[] HeaderRows {
			get { return ReportColumn.Extender == null ? new ColumnHeaderRow[0] : ReportColumn.Extender.HeaderRows.ToArray(); }
		}

		internal override void OnColumnMeasureHeight(object sender, TreeViewHeaderDrawArgs e) {
			e.Height = System.Math.Max(e.Height, HeaderRows.Length * (e.Font.Height + 6));
		}

		internal override void OnColumnMeasureWidth(object sender, TreeViewHeaderDrawArgs e) {
			// Each row's cells get an equal share, so the widest cell times the cell count must fit.
			foreach (ColumnHeaderRow row in HeaderRows)
				e.Width = System.Math.Max(e.Width, row.Cells.Count * row.Cells.Select(c => TextRenderer.MeasureText(e.Graphics, c.Title ?? "", e.Font).Width + 8).DefaultIfEmpty(0).Max());
		}

		internal override void OnColumnDrawContent(object sender, TreeViewHeaderDrawArgs e) {
			var rows = HeaderRows;
			if (rows.Length == 0) return;
			e.Handled = true;
			int rowHeight = e.Bounds.Height / rows.Length;
			for (int r = 0; r < rows.Length; r++) {
				float cellWidth = (float)e.Bounds.Width / rows[r].Cells.Count;
				for (int c = 0; c < rows[r].Cells.Count; c++) {
					var bounds = new Rectangle(e.Bounds.X + (int)(c * cellWidth), e.Bounds.Y + r * rowHeight, (int)cellWidth, rowHeight);
					e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
					DrawText(e.Graphics, bounds, e.Font, rows[r].Cells[c].Title ?? "");
				}
			}
		}
	}
}
