namespace MXreport.ReportDataView {
	public enum ChangeType {
		/// <summary>
		/// Canceled reports an aborted update, not a node change.
		/// </summary>
		Canceled,					// Updating operation has been aborted
		Inserted,					// A node has been inserted
		Modified,					// A node has been modified
		Reordered,					// Child nodes of the parent node have been reordered
		Removed,					// A node has been removed
	}
}
