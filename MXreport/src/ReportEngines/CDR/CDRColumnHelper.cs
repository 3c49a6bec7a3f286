using MXreport;
using MXreport.ReportDataView;
using Cyronex.UI.Tree;

namespace MXreport.ReportEngines.CDR {
	/// <summary>
	/// Provides any additional keys to the property, 
	/// method, and event lists for ColumnHelper in CDR based reports.
	/// </summary>
	internal class CDRColumnHelper : ColumnHelper {
		/// <summary> CDR Column helper template. </summary>
		public CDRColumnHelper() { }

		/// <summary> CDR column helper. </summary>
		/// <param name="treeView">    The tree view. </param>
		/// <param name="treeColumn">  The tree column. </param>
		/// <param name="reportColumn"> The report column. </param>
		public CDRColumnHelper(TreeViewAdv treeView, TreeColumn treeColumn, ReportColumn reportColumn) : base(treeView, treeColumn, reportColumn) { }

		/// <summary>
		/// Adds the CDR specific properties of the column.
		/// </summary>
		protected override void FillProperties() {
			base.FillProperties();
			// The call summary property is offered only for elements with a nonzero SupportedCSF.
			if (ReportColumn.Element.SupportedCSF != 0) {
				AddProperty(typeof(CDRCallSummaryProperty));
			}
			// Total function and duplicate hiding apply to every CDR column.
			AddProperty(typeof(CDRTotalFuncProperty));
			AddProperty(typeof(CDRHideDuplicateValuesProperty));
		}
	}
}
