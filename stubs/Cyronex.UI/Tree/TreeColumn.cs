// Stands in for the maker's UI library (Cyronex.UI.Tree): columns and node controls of TreeViewAdv.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cyronex.UI.Tree
{
    public class TreeColumn : Component
    {
        private string header = "";
        private int width = 50;
        private bool isVisible = true;

        internal TreeViewAdv Owner { get; set; }

        public string Header { get { return header; } set { header = value; Changed(); } }
        public int Width { get { return width; } set { width = Math.Max(0, value); Changed(); } }
        public bool IsVisible { get { return isVisible; } set { isVisible = value; Changed(); } }
        public object Tag { get; set; }

        /// <summary>Position in the tree's Columns, which is also the display order; -1 when not in a tree.</summary>
        public int Index { get { return Owner == null ? -1 : Owner.Columns.IndexOf(this); } }

        public event EventHandler<TreeViewHeaderDrawArgs> ColumnDrawContent;
        public event EventHandler<TreeViewHeaderDrawBackgroundArgs> ColumnDrawBackground;
        public event EventHandler<TreeViewHeaderDrawArgs> MeasureColumnHeight;
        public event EventHandler<TreeViewHeaderDrawArgs> MeasureColumnWidth;

        internal void OnDrawContent(TreeViewHeaderDrawArgs e) { ColumnDrawContent?.Invoke(this, e); }
        internal void OnDrawBackground(TreeViewHeaderDrawBackgroundArgs e) { ColumnDrawBackground?.Invoke(this, e); }
        internal void OnMeasureHeight(TreeViewHeaderDrawArgs e) { MeasureColumnHeight?.Invoke(this, e); }
        internal void OnMeasureWidth(TreeViewHeaderDrawArgs e) { MeasureColumnWidth?.Invoke(this, e); }

        private void Changed()
        {
            Owner?.ColumnsChanged();
        }
    }

    public class TreeColumnCollection : Collection<TreeColumn>
    {
        private readonly TreeViewAdv owner;

        internal TreeColumnCollection(TreeViewAdv owner) { this.owner = owner; }

        protected override void InsertItem(int index, TreeColumn item)
        {
            base.InsertItem(index, item);
            item.Owner = owner;
            owner.ColumnsChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Owner = null;
            base.RemoveItem(index);
            owner.ColumnsChanged();
        }

        protected override void ClearItems()
        {
            foreach (TreeColumn c in this)
                c.Owner = null;
            base.ClearItems();
            owner.ColumnsChanged();
        }
    }

    public class NodeControlsCollection : Collection<NodeControls.NodeControl>
    {
        private readonly TreeViewAdv owner;

        internal NodeControlsCollection(TreeViewAdv owner) { this.owner = owner; }

        protected override void InsertItem(int index, NodeControls.NodeControl item)
        {
            base.InsertItem(index, item);
            item.Parent = owner;
            owner.Invalidate();
        }

        protected override void ClearItems()
        {
            foreach (NodeControls.NodeControl c in this)
                c.Parent = null;
            base.ClearItems();
            owner.Invalidate();
        }
    }
}

namespace Cyronex.UI.Tree.NodeControls
{
    /// <summary>Draws and measures one column's cell of each node.</summary>
    public abstract class NodeControl : Component
    {
        public TreeViewAdv Parent { get; internal set; }
        public TreeColumn ParentColumn { get; set; }
        /// <summary>Pixels left free at the left of the cell.</summary>
        public int LeftMargin { get; set; }

        public abstract Size MeasureSize(TreeNodeAdv node, DrawContext context);
        public abstract void Draw(TreeNodeAdv node, DrawContext context);

        /// <summary>Drawing and measuring belong to the tree's UI thread.</summary>
        protected void CheckThread()
        {
            if (Parent != null && Parent.InvokeRequired)
                throw new InvalidOperationException("Node controls must be used on the thread that owns the tree.");
        }
    }
}
