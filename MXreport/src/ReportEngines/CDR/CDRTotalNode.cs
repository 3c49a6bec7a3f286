/*
 * Shows one report footer line as a bold-italic tree row with a pale yellow background. The row's
 * cell values are read from the master row using each footer cell's source column name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MXreport;
using MXreport.Properties;
using MXreport.ReportDataView;
using Cyronex.UI.Tree;

namespace MXreport.ReportEngines.CDR {
	internal class CDRTotalNode : CDRBaseNode {
		/// <summary> CDR footer node. </summary>
		/// <param name="footer">   The footer. </param>
		/// <param name="masterRow"> The master row. </param>
		public CDRTotalNode(MXreport.TemplateElements.ReportFooter.Line footer, SmartRow masterRow) : base(masterRow) {
			FooterLine = footer;
		}

		/// <summary> Footer. </summary>
		public TemplateElements.ReportFooter.Line FooterLine { get; private set; }
		/// <summary> Master row. </summary>
		public SmartRow MasterRow { get { return Row; } }

		internal override string GetValue(ReportColumn column, NodeGetValueReason reason) {
			// A column with no cell in this footer line shows blank, and a Label cell shows the
			// line's label instead of data.
			var cell = FooterLine.FindCell(column);
			if(cell==null) return string.Empty;
			if (cell.FunctionInfo.Type == AggregateFunctions.Label) return FooterLine.Label;
			return MasterRow[cell.SourceColumnName].ToString();
		}

		private static Brush backgroundBrush = new SolidBrush(Color.FromArgb(255,255,192));

		internal override Image GetImage() {
			return Resources.Subtotal;
		}
		internal override void BeforeDrawItem(object sender, NodeBeforeDrawEventArgs e) {
			base.BeforeDrawItem(sender, e);
			// The background brush is applied only when the row is not drawn as selected, so the
			// selection highlight stays visible.
			e.Font = new Font(e.Font, FontStyle.Bold | FontStyle.Italic);
			if (e.DrawSelection == DrawSelectionMode.None) e.BackgroundBrush = backgroundBrush;
		}
	} // end of class CDRTotalNode
}
