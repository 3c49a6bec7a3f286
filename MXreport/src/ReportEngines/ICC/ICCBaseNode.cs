using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC {
	/// <summary>
	/// Node of the ICC data view. A column with an extender shows the values of the cells of the
	/// extender's last header row, side by side in equal parts of the column, as its header does.
	/// </summary>
	internal class ICCBaseNode : NodeHelper {
		internal ICCBaseNode(SmartRow row) : base(row) { }

		internal override string GetValue(ReportColumn column, NodeGetValueReason reason) {
			var cells = ExtenderCells(column);
			if (cells == null || Row == null) return base.GetValue(column, reason);
			return string.Join(" ", cells.Select(CellText));
		}

		internal override void DrawItem(object sender, NodeDrawEventArgs e) {
			var cells = ExtenderCells(e.ReportColumn);
			if (cells == null || Row == null) return;
			e.DefaultDraw = false;
			e.Context.DrawBackground(e.BackgroundBrush, e.Bounds);
			float width = (float)e.Bounds.Width / cells.Count;
			for (int i = 0; i < cells.Count; i++) {
				var bounds = new Rectangle(e.Bounds.X + (int)(i * width), e.Bounds.Y, (int)width, e.Bounds.Height);
				TextRenderer.DrawText(e.Context.Graphics, CellText(cells[i]), e.Font, bounds, e.TextColor,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
		}

		private static List<ColumnHeaderCell> ExtenderCells(ReportColumn column) {
			return column.Extender == null || column.Extender.HeaderRows.Count == 0 ? null : column.Extender.HeaderRows.Last().Cells;
		}

		private string CellText(ColumnHeaderCell cell) {
			int idx = Row.Table.Columns.IndexOf(cell.DataColumnName);
			// A cell missing from the loaded table means the data predates the column.
			return idx == -1 ? strRefreshRequires : cell.FormatValue(Row[idx]);
		}
	}
}
