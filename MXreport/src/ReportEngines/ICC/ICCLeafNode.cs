namespace MXreport.ReportEngines.ICC {
	/// <summary>
	/// Row of the deepest grouping: its value shows in the first data column, the totals of the
	/// row beside it.
	/// </summary>
	internal class ICCLeafNode : ICCBaseNode {
		internal ICCLeafNode(SmartRow row) : base(row) { }
	}
}
