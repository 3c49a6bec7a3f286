/*
 * Builds the ICC report's tree grid from the "icc" table of the data set. CreateTreeViewColumns
 * splits the template's columns into grouping levels and visible columns and keeps both lists in
 * fields. FillTreeViewData relies on those lists, so it has to run after the columns are created.
 * Each table row carries its depth in SYS_LEVEL, and a stack of open group nodes turns the flat,
 * depth-ordered rows into group, grand-total and leaf nodes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyronex.UI.Tree;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC
{
    /// <summary>
    /// Draw Result rep.
    /// 
    /// </summary>
    internal class ICCDataViewProducer : AbstractDataViewProducer
    {
        private ICCReportTemplate Template
        {
            get { return base.Template as ICCReportTemplate; }
        }

        private SmartTable GetTable()
        {
            var table = DataSet.Tables["icc"];
            return table == null ? null : new SmartTable(table);
        }

        private List<ReportColumn> tmpGroupedColumns = new List<ReportColumn>();
        private List<ReportColumn> tmpPlainColumns = new List<ReportColumn>();

        public override void CreateTreeViewColumns(TreeViewAdv treeView)
        {
            treeView.GridLineStyle = Cyronex.UI.Tree.GridLineStyle.Both;

            tmpGroupedColumns.Clear();
            tmpGroupedColumns.AddRange(Template.GroupedColumns);

            // The last grouped column is not a tree level of its own; it becomes the first visible
            // column, and InsertColumn blanks the header of grouped columns. With grouped columns
            // A, B and C, the levels are A and B, and the plain columns start with C.
            var tmpFirstColumn = tmpGroupedColumns.Count > 0 ? tmpGroupedColumns[tmpGroupedColumns.Count - 1] : null;
            tmpGroupedColumns.Remove(tmpFirstColumn);

            tmpPlainColumns.Clear();
            if (tmpFirstColumn != null) tmpPlainColumns.Add(tmpFirstColumn);
            tmpPlainColumns.AddRange(Template.PlainColumns);

            foreach (var untypedColumn in tmpPlainColumns)
            {
                InsertColumn(-1, untypedColumn, treeView);
            }

            treeView.ColumnHeaderHeight = treeView.CalcHeaderAutoHeight();
        }

        public override Cyronex.UI.Tree.TreeColumn InsertColumn(int index, ReportColumn c, TreeViewAdv treeView)
        {
            var treeColumn = InsertColumn<ICCColumnHelper>(index, c, treeView);
            if (c.Grouped)
            {
                treeColumn.Header = "";
            }

            return treeColumn;
        }

        protected override void FillTreeViewData(TreeViewAdv treeView)
        {
            treeView.Model = null;

            SmartTable table = GetTable();
            if (table == null || table.Rows.Count == 0)
            {
                return;
            }

            var model = new TreeDataModel();

            var root = new ICCBaseNode(null);
            var stack = new Stack<NodeHelper>();
            stack.Push(root);

            foreach (SmartRow r in table.Rows)
            {
                // The cell holds a boxed long, which has to be unboxed as long before it is
                // narrowed to int.
                int level = (int)(long)r["SYS_LEVEL"];
                ReportColumn c = level >= 0 && level < tmpGroupedColumns.Count ? tmpGroupedColumns[level] : null;

                while (stack.Count - 1 > level) stack.Pop();

                // After popping, the stack holds the root plus one open group per level above this
                // row, so its top is the parent. A row whose level equals the number of grouping
                // levels is a detail row. Example with two levels: a level 0 row pushes g0, a
                // level 1 row pushes g1, a level 2 leaf attaches to g1, and the next level 0 row
                // pops back to the root.
                if (level == tmpGroupedColumns.Count)
                {
                    var node = new ICCLeafNode(r);
                    stack.Peek().AddChild(node);
                    continue;
                }
                
                if (level > stack.Count - 2) // level > parent.GroupColumnIndex
                {
                    ICCGroupNode node;
                    if (level == 0 && Template.ShowGrandTotal)
                    {
                        node = new ICCGrandTotalNode(r, c, tmpPlainColumns.FirstOrDefault());
                    }
                    else
                    {
                        node = new ICCGroupNode(r, c, tmpPlainColumns.FirstOrDefault());
                    }

                    stack.Peek().AddChild(node);
                    stack.Push(node);
                }
            }

            model.Root.Children = root.Children;
            treeView.Model = model;
        }
    }
}
