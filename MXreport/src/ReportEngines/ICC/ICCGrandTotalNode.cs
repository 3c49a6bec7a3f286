using System.Drawing;
using Cyronex.UI.Tree;
using MXreport.Properties;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC {
	/// <summary>
	/// The outermost row when the template shows a grand total: the totals of all rows.
	/// </summary>
	internal class ICCGrandTotalNode : ICCGroupNode {
		private static Brush backgroundBrush = new SolidBrush(Color.FromArgb(255, 255, 192));

		internal ICCGrandTotalNode(SmartRow row, ReportColumn groupColumn, ReportColumn firstPlainColumn)
			: base(row, groupColumn, firstPlainColumn) { }

		internal override Image GetImage() {
			return Resources.Subtotal;
		}

		internal override void BeforeDrawItem(object sender, NodeBeforeDrawEventArgs e) {
			base.BeforeDrawItem(sender, e);
			if (e.DrawSelection == DrawSelectionMode.None) e.BackgroundBrush = backgroundBrush;
		}
	}
}
