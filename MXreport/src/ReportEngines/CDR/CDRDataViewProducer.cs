/*
 * Builds the tree view's columns from the template's plain columns, then fills it from the
 * dataset's "master" and "detail" tables. Each master row's SYS_LEVEL selects a grouped column,
 * and a stack of parent nodes follows the nesting as group, call-summary, session and total nodes
 * are added. Detail rows are reached only through index fields held in master rows.
 */
using MXreport.ReportDataView;
using MXreport.TemplateElements;
using Cyronex.UI.Tree;
using System.Collections.Generic;
using System.Data;

namespace MXreport.ReportEngines.CDR
{
	/// <summary>
	/// Common Class to display data by grouping columns 
	/// </summary>
	internal class CDRDataViewProducer : AbstractDataViewProducer
	{
		private ReportColumnCollection tmpGroupedColumns = new ReportColumnCollection();

		public override void CreateTreeViewColumns(TreeViewAdv treeView)
		{
			treeView.Columns.Clear();
			treeView.NodeControls.Clear();
			foreach (ReportColumn col in Template.PlainColumns)
			{
				InsertColumn(-1, col, treeView);
			}
		}

		/// <summary>
		/// Delegates to the generic helper with CDRColumnHelper, then turns on images for each node
		/// control bound to the new column.
		/// </summary>
		public override TreeColumn InsertColumn(int index, ReportColumn col, TreeViewAdv treeView)
		{
			TreeColumn tc = InsertColumn<CDRColumnHelper>(index, col, treeView);
			foreach (MXreport.ReportDataView.NodeDisplayControl nc in treeView.NodeControls)
			{
				if (nc.ParentColumn == tc)
					nc.ShowImage = true;
			}
			return tc;
		}

		protected override void FillTreeViewData(TreeViewAdv treeView)
		{
			DataTable master = DataSet.Tables["master"];
			DataTable detail = DataSet.Tables["detail"];

			// If either table is missing, the tree view keeps its current model.
			if (master == null || detail == null)
				return;

			SmartTable masters = new SmartTable(master);
			SmartTable details = new SmartTable(detail);
			TreeDataModel tree = new TreeDataModel();
			CDRBaseNode root = new CDRBaseNode(null);
			Stack<NodeHelper> parents = new Stack<NodeHelper>();
			parents.Push(root);

			ReportFooter totals = new ReportFooter(Template);
			totals.CompactLines();

			int prevSYSLevel = 0;

			foreach (SmartRow row in masters.Rows)
			{
				// SYS_LEVEL is 1-based, so level 1 maps to GroupedColumns[0]; level 0 or a level
				// past the count gives null and the row is treated as a list row.
				int sysLevel = (int)row["SYS_LEVEL"] - 1;
				ReportColumn groupedColumn = sysLevel >= 0 && sysLevel < Template.GroupedColumns.Count ? Template.GroupedColumns[sysLevel] : null;
				if (groupedColumn != null)
				{
					//this one adds the folders
					// push as many nodes as necessary into a stack
					// so that it is equal to sysLevel
					for (int i = prevSYSLevel; i <= sysLevel; i++)
					{
						// Runs from the previous row's level to this one inclusive, e.g. prev 0
						// and sysLevel 2 add nodes for grouped columns 0, 1 and 2.
						ReportColumn col = Template.GroupedColumns[i];
						if (col.IsCallSummary)
						{
							// Call-summary nodes are never pushed; the SYS_SESSION_NUM detail rows
							// after detailRowPos become its session children, e.g. position 5 with
							// 3 sessions adds rows 6, 7 and 8.
							int detailRowPos = (int)row["SYS_DETAIL_ROW_INDEX"];
							SmartRow detailRow = details.Rows[detailRowPos];
							CDRCallSummaryNode csn = new CDRCallSummaryNode(detailRow);
							parents.Peek().AddChild(csn);
							int subNums = (int)detailRow["SYS_SESSION_NUM"];
							for (int ndi = detailRowPos + 1; ndi < detailRowPos + 1 + subNums; ndi++)
							{
								csn.AddChild(new CDRSessionNode(details.Rows[ndi]));
							}
						}
						else
						{
							CDRGroupNode gn = new CDRGroupNode(row, col);
							parents.Peek().AddChild(gn);
							parents.Push(gn);
						}
					}

					//this one adds the totals at the bottom of these groups
					if (groupedColumn.IsCallSummary == false)
					{
						// Totals go under the popped group's parent, or under the popped node
						// itself when it has no parent.
						NodeHelper tmpParent = parents.Pop();
						if (tmpParent.ParentNode != null)
							tmpParent = tmpParent.ParentNode;
						for (int v = 0; v < totals.Lines.Count; v++)
						{
							CDRTotalNode tn = new CDRTotalNode(totals.Lines[v], row);
							tmpParent.AddChild(tn);
						}
					}
				}
				else//this is the main (list) node
				{
					for (int v = 0; v < totals.Lines.Count; v++)
					{
						CDRTotalNode tn = new CDRTotalNode(totals.Lines[v], row);
						root.AddChild(tn);
					}
				}
				prevSYSLevel = sysLevel;
			}
			// Only root's children are handed to the model, so the root node itself is not shown.
			tree.Root.Children = root.Children;

			treeView.Model = tree;
		}
	}
}
