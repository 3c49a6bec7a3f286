/*
 * Renders a grouping header row in the CDR report tree. Setting GroupColumn, which the constructor
 * does, caches a caption and the master row's value for that column. DrawRow then paints them in
 * bold over a white background, with a gray rule filling the rest of the row. GetValue blanks
 * every column except the template's first plain column, which carries the combined caption and
 * value text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MXreport;
using MXreport.ReportDataView;
using Cyronex.UI.Tree;

namespace MXreport.ReportEngines.CDR {
	internal class CDRGroupNode : CDRBaseNode {
		private string groupTitle;
		private string groupValue;

		public ReportColumn GroupColumn {
			get {
				return groupColumn;
			}
			set {
				groupColumn = value;
				groupTitle = string.Empty;
				// The caption prefix is added only when the column's type has an empty dictionary;
				// otherwise the value is shown alone.
				if(GroupColumn.Element.Type.Dictionary.Count == 0) {
					groupTitle = string.Format("{0} : ",GroupColumn.DisplayName);
				}
				// This setter reads Row, so the base constructor must have stored the row before
				// the setter runs. An empty or null value is shown as "<empty>".
				groupValue = Row[GroupColumn.DisplayColumnAlias].ToString();
				if(string.IsNullOrEmpty(groupValue)) {
					groupValue = "<empty>";
				}
			}
		}
		private ReportColumn groupColumn;

		/// <summary> CDR group node. </summary>
		/// <param name="masterRow">   The master row. </param>
		/// <param name="groupColumn"> The group column. </param>
		public CDRGroupNode(SmartRow masterRow, ReportColumn groupColumn) : base(masterRow) {
			GroupColumn = groupColumn;
		}

		// Grouping row rendering
		internal override void DrawRow(DrawContext context, ref bool defaultDraw) {
			defaultDraw = false;
			using (Font font = new Font(context.Font, FontStyle.Bold)) {
				context.Graphics.FillRectangle(Brushes.White, context.Bounds);
				var titleWidth = (int)context.Graphics.MeasureString(groupTitle, font).Width;
				var valueWidth = (int)context.Graphics.MeasureString(groupValue, font).Width;
				// The rule starts 10 pixels past the measured caption and value text and runs at
				// mid-height to the right edge of the row.
				context.Graphics.DrawLine(Pens.DarkGray,
					context.Bounds.Left + titleWidth + valueWidth + 10,
					context.Bounds.Top + context.Bounds.Height / 2,
					context.Bounds.Right,
					context.Bounds.Top + context.Bounds.Height / 2
				);
				context.Graphics.DrawString(groupTitle, font, Brushes.Gray, context.Bounds.X + 2, context.Bounds.Y + 2);
				context.Graphics.DrawString(groupValue, font, Brushes.DarkBlue, context.Bounds.X + 2 + titleWidth, context.Bounds.Y + 2);
			}
		}

		internal override void DrawItem(object sender, NodeDrawEventArgs e) {
			e.DefaultDraw = false;
		}

		internal override string GetValue(ReportColumn column, NodeGetValueReason reason) {
			// Returns empty during size measurement, so the header text does not take part in
			// sizing the column.
			if(reason == NodeGetValueReason.ForSizeMeasure) return string.Empty;
			if (column.Template.PlainColumns.First() == column) {
				return groupTitle + groupValue;
			} else {
				return string.Empty;
			}
		}

		private static Brush backgroundBrush = new SolidBrush(Color.FromArgb(80, 128, 92));
	} // end of class CDRGroupNode
}
