// Stands in for the maker's UI library (Cyronex.UI.Tree.TreeViewAdv): a multi-column tree over an
// ITreeModel. The control owner-draws a header row (drawn and measured through the column events) and
// the visible rows (each cell drawn by the node controls of its column), with expand/collapse, multiple
// selection, column resize and reorder, grid lines and both scroll bars.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyronex.UI.Tree.NodeControls;

namespace Cyronex.UI.Tree
{
    public class TreeViewAdv : Control
    {
        private const int ResizeMargin = 4;
        private ITreeModel model;
        private TreeNodeAdv root;
        private List<TreeNodeAdv> rows = new List<TreeNodeAdv>();
        private bool rowsDirty;
        private int updateCount;
        private TreeNodeAdv anchor;
        private readonly VScrollBar vScroll = new VScrollBar { Visible = false };
        private readonly HScrollBar hScroll = new HScrollBar { Visible = false };
        // header mouse state
        private TreeColumn resizing, pressed;
        private int pressX, resizeStartWidth, dropIndex = -1;
        private int rowHeight = 16, columnHeaderHeight = 20;
        private GridLineStyle gridLineStyle;
        private BorderStyle borderStyle = BorderStyle.FixedSingle;

        public TreeViewAdv()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                     | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            Columns = new TreeColumnCollection(this);
            NodeControls = new NodeControlsCollection(this);
            vScroll.ValueChanged += (s, e) => Invalidate();
            hScroll.ValueChanged += (s, e) => Invalidate();
            Controls.Add(vScroll);
            Controls.Add(hScroll);
            BackColor = SystemColors.Window;
            root = new TreeNodeAdv(null, null) { Children = new List<TreeNodeAdv>(), IsExpanded = true };
        }

        #region Properties
        public TreeColumnCollection Columns { get; private set; }
        public NodeControlsCollection NodeControls { get; private set; }
        public TreeSelectionMode SelectionMode { get; set; }
        public TreeNodeAdv CurrentNode { get; private set; }
        public int Indent { get; set; } = 19;
        public bool UseColumns { get; set; } = true;
        public bool FullRowSelect { get; set; }
        public bool AllowColumnReorder { get; set; }
        public Color DragDropMarkColor { get; set; } = Color.Black;
        public Color LineColor { get; set; } = SystemColors.ControlDark;
        public bool HighlightDropPosition { get; set; }
        public object DefaultToolTipProvider { get; set; }
        /// <summary>The column under the mouse in the header, drawn lighter.</summary>
        public TreeColumn HotColumn { get; set; }

        public int RowHeight { get { return rowHeight; } set { rowHeight = Math.Max(1, value); UpdateView(); } }
        public int ColumnHeaderHeight { get { return columnHeaderHeight; } set { columnHeaderHeight = value; UpdateView(); } }
        public GridLineStyle GridLineStyle { get { return gridLineStyle; } set { gridLineStyle = value; Invalidate(); } }
        public BorderStyle BorderStyle { get { return borderStyle; } set { borderStyle = value; Invalidate(); } }

        private int HeaderHeight { get { return UseColumns ? columnHeaderHeight : 0; } }
        private int FirstRow { get { return vScroll.Visible ? vScroll.Value : 0; } }
        private int OffsetX { get { return hScroll.Visible ? hScroll.Value : 0; } }
        private IEnumerable<TreeColumn> VisibleColumns { get { return Columns.Where(c => c.IsVisible); } }

        public TreeColumn FirstVisibleColumn { get { return VisibleColumns.FirstOrDefault(); } }

        public ITreeModel Model
        {
            get { return model; }
            set
            {
                if (model != null)
                {
                    model.NodesChanged -= Model_NodesChanged;
                    model.NodesInserted -= Model_NodesInsertedOrRemoved;
                    model.NodesRemoved -= Model_NodesInsertedOrRemoved;
                    model.StructureChanged -= Model_StructureChanged;
                }
                model = value;
                if (model != null)
                {
                    model.NodesChanged += Model_NodesChanged;
                    model.NodesInserted += Model_NodesInsertedOrRemoved;
                    model.NodesRemoved += Model_NodesInsertedOrRemoved;
                    model.StructureChanged += Model_StructureChanged;
                }
                CurrentNode = anchor = null;
                Reload(new HashSet<object>());
                if (vScroll.Visible) vScroll.Value = 0;
            }
        }

        public TreeNodeAdv SelectedNode
        {
            get { return SelectedNodes.FirstOrDefault(); }
            set
            {
                ClearSelection();
                if (value != null)
                {
                    value.IsSelected = true;
                    CurrentNode = anchor = value;
                    EnsureVisible(value);
                }
                Invalidate();
            }
        }

        /// <summary>The selected nodes in display order.</summary>
        public IEnumerable<TreeNodeAdv> SelectedNodes { get { return Rows.Where(n => n.IsSelected).ToList(); } }

        private List<TreeNodeAdv> Rows
        {
            get
            {
                if (rowsDirty)
                {
                    rows = new List<TreeNodeAdv>();
                    AddRows(root);
                    rowsDirty = false;
                }
                return rows;
            }
        }
        #endregion

        #region Nodes
        private void AddRows(TreeNodeAdv parent)
        {
            foreach (TreeNodeAdv node in parent.Children)
            {
                rows.Add(node);
                if (node.IsExpanded)
                    AddRows(node);
            }
        }

        private void LoadChildren(TreeNodeAdv node)
        {
            if (node.Children != null)
                return;
            node.Children = new List<TreeNodeAdv>();
            if (model == null)
                return;
            foreach (object tag in model.GetChildren(node.Path))
            {
                TreeNodeAdv child = new TreeNodeAdv(node, tag);
                child.IsLeaf = model.IsLeaf(child.Path);
                node.Children.Add(child);
            }
        }

        /// <summary>Rebuilds the nodes from the model, expanding again those whose Tag is in expanded.</summary>
        private void Reload(HashSet<object> expanded)
        {
            root = new TreeNodeAdv(null, null) { IsExpanded = true };
            LoadChildren(root);
            foreach (TreeNodeAdv node in root.Children)
                Reexpand(node, expanded);
            rowsDirty = true;
            UpdateView();
        }

        private void Reexpand(TreeNodeAdv node, HashSet<object> expanded)
        {
            if (node.IsLeaf || !expanded.Contains(node.Tag))
                return;
            SetExpanded(node, true);
            foreach (TreeNodeAdv child in node.Children)
                Reexpand(child, expanded);
        }

        private void CollectExpanded(TreeNodeAdv node, HashSet<object> expanded)
        {
            if (node.Children == null)
                return;
            foreach (TreeNodeAdv child in node.Children)
            {
                if (child.IsExpanded)
                    expanded.Add(child.Tag);
                CollectExpanded(child, expanded);
            }
        }

        private void Model_NodesChanged(object sender, TreeModelEventArgs e)
        {
            Invalidate();
        }

        /// <summary>Rebuilds the nodes, keeping expanded the nodes that were.</summary>
        private void Model_StructureChanged(object sender, TreePathEventArgs e)
        {
            var expanded = new HashSet<object>();
            CollectExpanded(root, expanded);
            Reload(expanded);
        }

        private void Model_NodesInsertedOrRemoved(object sender, TreeModelEventArgs e)
        {
            Model_StructureChanged(sender, e);
        }

        private void SetExpanded(TreeNodeAdv node, bool value)
        {
            if (node.IsLeaf)
                return;
            LoadChildren(node);
            node.IsExpanded = value;
            if (!value)
                Deselect(node);
            rowsDirty = true;
        }

        private void Deselect(TreeNodeAdv node)
        {
            foreach (TreeNodeAdv child in node.Children ?? new List<TreeNodeAdv>())
            {
                child.IsSelected = false;
                Deselect(child);
            }
        }

        private void SetAllExpanded(TreeNodeAdv node, bool value)
        {
            if (node != root)
                SetExpanded(node, value);
            if (node.Children != null)
                foreach (TreeNodeAdv child in node.Children)
                    SetAllExpanded(child, value);
        }

        public void ExpandAll()
        {
            SetAllExpanded(root, true);
            UpdateView();
        }

        public void CollapseAll()
        {
            SetAllExpanded(root, false);
            UpdateView();
        }

        private void Toggle(TreeNodeAdv node)
        {
            SetExpanded(node, !node.IsExpanded);
            UpdateView();
        }

        /// <summary>Expands the node's parents and scrolls its row into view.</summary>
        public void EnsureVisible(TreeNodeAdv node)
        {
            for (TreeNodeAdv p = node.Parent; p != null && p != root; p = p.Parent)
                if (!p.IsExpanded)
                    SetExpanded(p, true);
            UpdateView();
            int index = Rows.IndexOf(node);
            if (index < 0 || !vScroll.Visible)
                return;
            if (index < vScroll.Value)
                vScroll.Value = index;
            else if (index >= vScroll.Value + VisibleRowCount)
                vScroll.Value = Math.Min(index - VisibleRowCount + 1, vScroll.Maximum);
        }

        private void ClearSelection()
        {
            foreach (TreeNodeAdv n in Rows)
                n.IsSelected = false;
        }
        #endregion

        #region Update and layout
        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0)
                UpdateView();
        }

        internal void ColumnsChanged()
        {
            UpdateView();
        }

        private int VisibleRowCount
        {
            get
            {
                int height = ClientSize.Height - HeaderHeight - (hScroll.Visible ? hScroll.Height : 0);
                return Math.Max(1, height / rowHeight);
            }
        }

        /// <summary>Fits the scroll bars to the rows and columns, and repaints.</summary>
        private void UpdateView()
        {
            if (updateCount > 0)
                return;
            int contentWidth = VisibleColumns.Sum(c => c.Width);
            int contentHeight = Rows.Count * rowHeight;
            int width = ClientSize.Width, height = ClientSize.Height - HeaderHeight;
            bool needV = contentHeight > height;
            bool needH = contentWidth > width - (needV ? vScroll.Width : 0);
            needV = contentHeight > height - (needH ? hScroll.Height : 0);
            int viewWidth = width - (needV ? vScroll.Width : 0);

            vScroll.Visible = needV;
            hScroll.Visible = needH;
            vScroll.SetBounds(width - vScroll.Width, 0, vScroll.Width, ClientSize.Height - (needH ? hScroll.Height : 0));
            hScroll.SetBounds(0, ClientSize.Height - hScroll.Height, viewWidth, hScroll.Height);
            if (needV)
            {
                vScroll.LargeChange = VisibleRowCount;
                vScroll.Maximum = Math.Max(0, Rows.Count - 1);
                vScroll.Value = Math.Max(0, Math.Min(vScroll.Value, Rows.Count - VisibleRowCount));
            }
            if (needH)
            {
                hScroll.LargeChange = Math.Max(1, viewWidth);
                hScroll.SmallChange = 20;
                hScroll.Maximum = Math.Max(0, contentWidth - 1);
                hScroll.Value = Math.Max(0, Math.Min(hScroll.Value, contentWidth - viewWidth));
            }
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateView();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }
        #endregion

        #region Measuring and hit tests
        /// <summary>Left edge of the column in client coordinates (after horizontal scrolling).</summary>
        public int GetColumnX(TreeColumn column)
        {
            int x = -OffsetX;
            foreach (TreeColumn c in VisibleColumns)
            {
                if (c == column)
                    return x;
                x += c.Width;
            }
            return x;
        }

        /// <summary>The column under the point's x, whatever its y.</summary>
        public TreeColumn GetColumnAt(Point p)
        {
            int x = -OffsetX;
            foreach (TreeColumn c in VisibleColumns)
            {
                if (p.X >= x && p.X < x + c.Width)
                    return c;
                x += c.Width;
            }
            return null;
        }

        public TreeNodeAdv GetNodeAt(Point p)
        {
            if (p.Y < HeaderHeight)
                return null;
            int index = (p.Y - HeaderHeight) / rowHeight + FirstRow;
            return index < Rows.Count ? Rows[index] : null;
        }

        private int HeaderTextWidth(Graphics g, TreeColumn column)
        {
            return TextRenderer.MeasureText(g, column.Header ?? "", Font).Width + 8;
        }

        /// <summary>Fits the column's width to its header, and with Both also to the cells of the rows shown.</summary>
        public void AutoSizeColumn(TreeColumn column, ColumnAutoResizeStyle style)
        {
            using (Graphics g = CreateGraphics())
            {
                var args = new TreeViewHeaderDrawArgs(g, column, new Rectangle(0, 0, HeaderTextWidth(g, column), HeaderHeight), Font);
                column.OnMeasureWidth(args);
                int width = args.Width;
                DrawContext context = NewContext(g);
                int indent = column == FirstVisibleColumn ? Indent : 0;
                if (style == ColumnAutoResizeStyle.Both)
                    foreach (TreeNodeAdv node in Rows)
                        foreach (NodeControl nc in NodeControls.Where(c => c.ParentColumn == column))
                            width = Math.Max(width, nc.MeasureSize(node, context).Width + nc.LeftMargin + indent * node.Level + 4);
                column.Width = width;
            }
        }

        /// <summary>The header height that fits every visible column's header.</summary>
        public int CalcHeaderAutoHeight()
        {
            using (Graphics g = CreateGraphics())
            {
                int height = Font.Height + 6;
                foreach (TreeColumn c in VisibleColumns)
                {
                    var args = new TreeViewHeaderDrawArgs(g, c, new Rectangle(0, 0, c.Width, Font.Height + 6), Font);
                    c.OnMeasureHeight(args);
                    height = Math.Max(height, args.Height);
                }
                return height;
            }
        }
        #endregion

        #region Painting
        private DrawContext NewContext(Graphics g)
        {
            return new DrawContext { Graphics = g, Font = Font, Enabled = Enabled };
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            if (updateCount > 0)
                return;
            int viewWidth = ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0);
            var columns = VisibleColumns.ToList();
            int contentWidth = columns.Sum(c => c.Width);
            DrawContext context = NewContext(g);
            Pen linePen = new Pen(LineColor);
            int count = Math.Min(Rows.Count - FirstRow, VisibleRowCount + 1);
            g.TranslateTransform(-OffsetX, 0);
            for (int i = 0; i < count; i++)
            {
                TreeNodeAdv node = Rows[FirstRow + i];
                int y = HeaderHeight + i * rowHeight;
                context.DrawSelection = !node.IsSelected ? DrawSelectionMode.None
                    : !Focused ? DrawSelectionMode.Inactive
                    : FullRowSelect ? DrawSelectionMode.FullRowSelect : DrawSelectionMode.Active;
                context.DrawFocus = Focused && node == CurrentNode;
                int x = 0;
                foreach (TreeColumn column in columns)
                {
                    int indent = column == columns[0] ? Indent * node.Level : 0;
                    foreach (NodeControl nc in NodeControls.Where(c => c.ParentColumn == column))
                    {
                        Rectangle cell = new Rectangle(x + indent + nc.LeftMargin, y, column.Width - indent - nc.LeftMargin, rowHeight);
                        g.SetClip(new Rectangle(x, y, column.Width, rowHeight));
                        context.Bounds = cell;
                        nc.Draw(node, context);
                    }
                    x += column.Width;
                }
                g.ResetClip();
                if (!node.IsLeaf)
                    DrawGlyph(g, node, y);
                if ((gridLineStyle & GridLineStyle.Horizontal) != 0)
                    g.DrawLine(linePen, 0, y + rowHeight - 1, Math.Max(contentWidth, viewWidth + OffsetX), y + rowHeight - 1);
            }
            if ((gridLineStyle & GridLineStyle.Vertical) != 0)
            {
                int x = 0, bottom = HeaderHeight + count * rowHeight;
                foreach (TreeColumn column in columns)
                {
                    x += column.Width;
                    g.DrawLine(linePen, x - 1, HeaderHeight, x - 1, bottom);
                }
            }
            if (UseColumns)
                DrawHeaders(g, columns, viewWidth);
            g.ResetTransform();
            if (borderStyle != BorderStyle.None)
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            linePen.Dispose();
        }

        private void DrawGlyph(Graphics g, TreeNodeAdv node, int y)
        {
            Rectangle box = new Rectangle(Indent * (node.Level - 1) + (Indent - 9) / 2, y + (rowHeight - 9) / 2, 8, 8);
            g.FillRectangle(SystemBrushes.Window, box);
            g.DrawRectangle(SystemPens.ControlDark, box);
            int mx = box.X + 4, my = box.Y + 4;
            g.DrawLine(SystemPens.ControlText, box.X + 2, my, box.Right - 2, my);
            if (!node.IsExpanded)
                g.DrawLine(SystemPens.ControlText, mx, box.Y + 2, mx, box.Bottom - 2);
        }

        private void DrawHeaders(Graphics g, List<TreeColumn> columns, int viewWidth)
        {
            g.FillRectangle(SystemBrushes.Control, OffsetX, 0, viewWidth, HeaderHeight);
            int x = 0;
            foreach (TreeColumn column in columns)
            {
                Rectangle bounds = new Rectangle(x, 0, column.Width, HeaderHeight);
                g.SetClip(bounds);
                var background = new TreeViewHeaderDrawBackgroundArgs(g, column, bounds, Font, column == HotColumn);
                column.OnDrawBackground(background);
                if (!background.Handled)
                {
                    g.FillRectangle(column == HotColumn ? SystemBrushes.ControlLightLight : SystemBrushes.Control, bounds);
                    g.DrawLine(SystemPens.ControlDark, bounds.Right - 1, 0, bounds.Right - 1, bounds.Bottom - 1);
                    g.DrawLine(SystemPens.ControlDark, bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
                }
                var content = new TreeViewHeaderDrawArgs(g, column, bounds, Font);
                column.OnDrawContent(content);
                if (!content.Handled)
                    TextRenderer.DrawText(g, column.Header, Font, bounds, SystemColors.ControlText,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis
                        | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
                g.ResetClip();
                x += column.Width;
            }
            if (dropIndex >= 0)
            {
                int markX = dropIndex < columns.Count ? GetColumnX(columns[dropIndex]) + OffsetX : x;
                using (Pen pen = new Pen(DragDropMarkColor, 3))
                    g.DrawLine(pen, markX, 0, markX, HeaderHeight);
            }
        }
        #endregion

        #region Mouse and keyboard
        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseClick;
        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseDoubleClick;
        /// <summary>A click on a column header (not a resize or reorder).</summary>
        public event EventHandler<TreeColumnEventArgs> ColumnClicked;
        /// <summary>A column was dragged to another place in Columns.</summary>
        public event EventHandler<TreeColumnEventArgs> ColumnReordered;

        /// <summary>The column whose right edge is at x in the header, to be resized.</summary>
        private TreeColumn ColumnEdgeAt(int x)
        {
            int right = -OffsetX;
            foreach (TreeColumn c in VisibleColumns)
            {
                right += c.Width;
                if (Math.Abs(x - right) <= ResizeMargin)
                    return c;
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Y < HeaderHeight)
            {
                if (e.Button != MouseButtons.Left)
                    return;
                resizing = ColumnEdgeAt(e.X);
                pressed = resizing == null ? GetColumnAt(e.Location) : null;
                pressX = e.X;
                if (resizing != null)
                    resizeStartWidth = resizing.Width;
                return;
            }
            TreeNodeAdv node = GetNodeAt(e.Location);
            if (node == null)
                return;
            int x = e.X + OffsetX;
            if (!node.IsLeaf && e.Button == MouseButtons.Left && x >= Indent * (node.Level - 1) && x < Indent * node.Level)
            {
                Toggle(node);
                return;
            }
            if (e.Button == MouseButtons.Right && node.IsSelected)
                CurrentNode = node;
            else
                Select(node, ModifierKeys);
            Invalidate();
        }

        /// <summary>Ctrl toggles the node and Shift extends from the anchor (multi mode); else the node alone.</summary>
        private void Select(TreeNodeAdv node, Keys modifiers)
        {
            bool multi = SelectionMode == TreeSelectionMode.Multi;
            if (multi && (modifiers & Keys.Control) != 0)
            {
                node.IsSelected = !node.IsSelected;
                anchor = node;
            }
            else if (multi && (modifiers & Keys.Shift) != 0 && anchor != null && Rows.Contains(anchor))
            {
                ClearSelection();
                int a = Rows.IndexOf(anchor), b = Rows.IndexOf(node);
                for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++)
                    Rows[i].IsSelected = true;
            }
            else
            {
                ClearSelection();
                node.IsSelected = true;
                anchor = node;
            }
            CurrentNode = node;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (resizing != null)
            {
                resizing.Width = Math.Max(10, resizeStartWidth + e.X - pressX);
                return;
            }
            if (pressed != null && AllowColumnReorder && Math.Abs(e.X - pressX) > 5)
            {
                TreeColumn over = GetColumnAt(e.Location);
                var columns = VisibleColumns.ToList();
                dropIndex = over == null ? columns.Count
                    : columns.IndexOf(over) + (e.X > GetColumnX(over) + over.Width / 2 ? 1 : 0);
                Invalidate();
                return;
            }
            TreeColumn hot = e.Y < HeaderHeight ? GetColumnAt(e.Location) : null;
            Cursor = e.Y < HeaderHeight && ColumnEdgeAt(e.X) != null ? Cursors.VSplit : Cursors.Default;
            if (hot != HotColumn)
            {
                HotColumn = hot;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (resizing != null)
                resizing = null;
            else if (pressed != null && dropIndex >= 0)
            {
                var columns = VisibleColumns.ToList();
                int from = columns.IndexOf(pressed);
                if (dropIndex != from && dropIndex != from + 1)
                {
                    // Place it before the visible column at dropIndex (or after the last one).
                    TreeColumn before = dropIndex < columns.Count ? columns[dropIndex] : null;
                    Columns.Remove(pressed);
                    Columns.Insert(before == null ? Columns.Count : Columns.IndexOf(before), pressed);
                    ColumnReordered?.Invoke(this, new TreeColumnEventArgs(pressed));
                }
            }
            else if (pressed != null && pressed == GetColumnAt(e.Location) && e.Y < HeaderHeight)
                ColumnClicked?.Invoke(this, new TreeColumnEventArgs(pressed));
            pressed = null;
            dropIndex = -1;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            HotColumn = null;
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            TreeNodeAdv node = GetNodeAt(e.Location);
            if (node != null)
                NodeMouseClick?.Invoke(this, new TreeNodeAdvMouseEventArgs(e, node));
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            TreeNodeAdv node = GetNodeAt(e.Location);
            if (node == null)
                return;
            NodeMouseDoubleClick?.Invoke(this, new TreeNodeAdvMouseEventArgs(e, node));
            if (!node.IsLeaf)
                Toggle(node);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (vScroll.Visible)
                vScroll.Value = Math.Max(0, Math.Min(vScroll.Value - e.Delta / 40, Rows.Count - VisibleRowCount));
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right:
                case Keys.PageUp: case Keys.PageDown: case Keys.Home: case Keys.End:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (Rows.Count == 0)
                return;
            int index = CurrentNode == null ? -1 : Rows.IndexOf(CurrentNode);
            switch (e.KeyCode)
            {
                case Keys.Up: index--; break;
                case Keys.Down: index++; break;
                case Keys.PageUp: index -= VisibleRowCount; break;
                case Keys.PageDown: index += VisibleRowCount; break;
                case Keys.Home: index = 0; break;
                case Keys.End: index = Rows.Count - 1; break;
                case Keys.Left:
                    if (CurrentNode != null && CurrentNode.IsExpanded) { Toggle(CurrentNode); return; }
                    if (CurrentNode != null && CurrentNode.Parent != root) index = Rows.IndexOf(CurrentNode.Parent);
                    break;
                case Keys.Right:
                    if (CurrentNode != null && !CurrentNode.IsLeaf && !CurrentNode.IsExpanded) Toggle(CurrentNode);
                    return;
                default:
                    return;
            }
            TreeNodeAdv node = Rows[Math.Max(0, Math.Min(index, Rows.Count - 1))];
            Select(node, e.Modifiers & Keys.Shift);
            EnsureVisible(node);
            e.Handled = true;
        }
        #endregion
    }
}
