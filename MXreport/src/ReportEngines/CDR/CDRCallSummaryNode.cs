using System.Drawing;
using System.Windows.Forms;
using MXreport;
using MXreport.Properties;
using MXreport.ReportDataView;
using Cyronex.UI.Tree;

namespace MXreport.ReportEngines.CDR {
	/// <summary> Represents a non-grouped, single call, record in the report. </summary>
	internal class CDRCallSummaryNode : CDRBaseNode {
		/// <summary> CDR call summary node. </summary>
		/// <param name="row"> A row. </param>
		internal CDRCallSummaryNode(SmartRow row) : base(row) {}

		/// <summary> Whether the call was answered. </summary>
		public bool? Answered {
			// Cached on first read; the value is never null after that, so only the first access
			// reads the row.
			get {
				if (!answered.HasValue) {
					answered = Row.AsInt("CALLSTATS_ANSWERED") == 1;
				}
				return answered;
			}
		}
		private bool? answered;

		/// <summary> Direction. </summary>
		public CallDirection Direction {
			get {
				// Undefined doubles as "not yet read", so a row whose DIRECTION is Undefined is
				// re-read on every access.
				if (direction == CallDirection.Undefined) {
					direction = (CallDirection)Row.AsInt("DIRECTION");
				}
				return direction;
			}
		}
		private CallDirection direction = CallDirection.Undefined;

		internal override string GetValue(ReportColumn column, NodeGetValueReason reason) {
			return GetSafeValue(Row, column);
		}

		/// <summary>
		/// Shared by all summary nodes and never disposed.
		/// </summary>
		private static Brush backgroundBrush = new SolidBrush(Color.FromArgb(230,255,235));

		/// <summary> Before draw.. </summary>
		/// <param name="sender"> Sender. </param>
		/// <param name="e">      The draw event arguments. </param>
		internal override void BeforeDrawItem(object sender, NodeBeforeDrawEventArgs e) {
			base.BeforeDrawItem(sender, e);
			// Keeps the selection highlight visible by tinting only unselected rows.
			if (e.DrawSelection == DrawSelectionMode.None) {
				e.BackgroundBrush = backgroundBrush;
			}
		}

		/// <summary>
		/// An unknown or Undefined direction falls back to the plain call icon; answered state
		/// picks the variant otherwise.
		/// </summary>
		internal override Image GetImage() {
			switch (Direction) {
				case CallDirection.Internal:
					return Answered == true ? Resources.Internal_Call_Answered : Resources.Internal_Call_Unanswered;
				case CallDirection.Inbound:
					return Answered == true ? Resources.Inbound_Call_Answered : Resources.Inbound_Call_Unanswered;
				case CallDirection.Outbound:
					return Answered == true ? Resources.Outbound_Call_Answered : Resources.Outbound_Call_Unanswered;
			}
			return Resources.Call;
		}
	} // end of class CDRCallSummaryNode
}
