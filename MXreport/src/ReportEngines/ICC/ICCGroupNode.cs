using System.Drawing;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC {
	/// <summary>
	/// Row of an outer grouping, drawn bold: the group's value shows in the first data column,
	/// the group's totals in the others.
	/// </summary>
	internal class ICCGroupNode : ICCBaseNode {
		internal ICCGroupNode(SmartRow row, ReportColumn groupColumn, ReportColumn firstPlainColumn) : base(row) {
			GroupColumn = groupColumn;
			FirstPlainColumn = firstPlainColumn;
		}

		internal ReportColumn GroupColumn { get; private set; }
		internal ReportColumn FirstPlainColumn { get; private set; }

		internal override string GetValue(ReportColumn column, NodeGetValueReason reason) {
			if (column != FirstPlainColumn) return base.GetValue(column, reason);
			string value = Row[GroupColumn.DisplayColumnAlias].ToString();
			return string.IsNullOrEmpty(value) ? "<empty>" : value;
		}

		internal override void BeforeDrawItem(object sender, NodeBeforeDrawEventArgs e) {
			e.Font = new Font(e.Font, FontStyle.Bold);
		}
	}
}
