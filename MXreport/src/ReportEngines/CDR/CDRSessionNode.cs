using System.Windows.Forms;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.CDR {
	internal class CDRSessionNode : CDRBaseNode {
		/// <summary> CDR session node. </summary>
		/// <param name="row"> A row. </param>
		public CDRSessionNode(SmartRow row) : base(row) { }

		/// <summary>
		/// Session rows show raw values, with a refresh notice for columns the data lacks.
		/// </summary>
		internal override string GetValue(ReportColumn column, NodeGetValueReason reason) {
			return GetSafeValue(Row, column);
		}
	} // end of class CDRSessionNode
}
