using Cyronex.UI.Tree;

namespace MXreport.ReportEngines {
	internal interface IDataViewProducer {
		/// <summary>
		/// Returns false when the tree could not be filled; columns are created separately.
		/// </summary>
		bool FillTreeView (TreeViewAdv dataView);
		void CreateTreeViewColumns (TreeViewAdv dataView);
		TreeColumn InsertColumn (int index, ReportColumn c, TreeViewAdv treeView);
		IReportEngine		Engine  {get; set;}		// Any implementation must expose reference to the report engine.
	}
}
