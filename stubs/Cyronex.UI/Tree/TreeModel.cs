// Stands in for the maker's UI library (Cyronex.UI.Tree): the model side of the multi-column tree, after
// the TreeViewAdv idea — a model gives the children of a path, the view builds its nodes from them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Cyronex.UI.Tree
{
    public interface ITreeModel
    {
        IEnumerable GetChildren(TreePath treePath);
        bool IsLeaf(TreePath treePath);
        event EventHandler<TreeModelEventArgs> NodesChanged;
        event EventHandler<TreeModelEventArgs> NodesInserted;
        event EventHandler<TreeModelEventArgs> NodesRemoved;
        event EventHandler<TreePathEventArgs> StructureChanged;
    }

    /// <summary>The model objects from the (hidden) root down to a node; empty for the root itself.</summary>
    public class TreePath
    {
        public static readonly TreePath Empty = new TreePath(new object[0]);

        public TreePath(object[] path)
        {
            FullPath = path;
        }

        public object[] FullPath { get; private set; }

        public bool IsEmpty()
        {
            return FullPath.Length == 0;
        }
    }

    public class TreePathEventArgs : EventArgs
    {
        public TreePathEventArgs(TreePath path)
        {
            Path = path ?? TreePath.Empty;
        }

        public TreePath Path { get; private set; }
    }

    public class TreeModelEventArgs : TreePathEventArgs
    {
        public TreeModelEventArgs(TreePath parent, int[] indices, object[] children) : base(parent)
        {
            Indices = indices;
            Children = children;
        }

        public int[] Indices { get; private set; }
        public object[] Children { get; private set; }
    }

    /// <summary>A node of the view, holding one model object in Tag. The hidden root has Level 0.</summary>
    public class TreeNodeAdv
    {
        internal TreeNodeAdv(TreeNodeAdv parent, object tag)
        {
            Parent = parent;
            Tag = tag;
            Level = parent == null ? 0 : parent.Level + 1;
        }

        public object Tag { get; private set; }
        public int Level { get; private set; }
        internal TreeNodeAdv Parent { get; private set; }
        internal List<TreeNodeAdv> Children { get; set; }     // null until loaded
        internal bool IsLeaf { get; set; }
        internal bool IsExpanded { get; set; }
        internal bool IsSelected { get; set; }

        internal TreePath Path
        {
            get
            {
                var path = new List<object>();
                for (TreeNodeAdv n = this; n.Parent != null; n = n.Parent)
                    path.Insert(0, n.Tag);
                return new TreePath(path.ToArray());
            }
        }
    }

    public class TreeNodeAdvMouseEventArgs : MouseEventArgs
    {
        public TreeNodeAdvMouseEventArgs(MouseEventArgs args, TreeNodeAdv node)
            : base(args.Button, args.Clicks, args.X, args.Y, args.Delta)
        {
            Node = node;
            ModifierKeys = Control.ModifierKeys;
        }

        public TreeNodeAdv Node { get; private set; }
        public Keys ModifierKeys { get; private set; }
    }

    public enum DrawSelectionMode { None, Active, Inactive, FullRowSelect }

    public enum TreeSelectionMode { Single, Multi }

    /// <summary>HeaderContent fits a column to its header; Both to its header and the cells of the rows shown.</summary>
    public enum ColumnAutoResizeStyle { HeaderContent, Both }

    [Flags]
    public enum GridLineStyle { None = 0, Horizontal = 1, Vertical = 2, Both = 3 }

    /// <summary>What a node control draws with; Bounds may be changed while drawing a cell.</summary>
    public class DrawContext
    {
        public Graphics Graphics { get; set; }
        public Font Font { get; set; }
        public Rectangle Bounds { get; set; }
        public bool Enabled { get; set; }
        public DrawSelectionMode DrawSelection { get; set; }
        public bool DrawFocus { get; set; }
        /// <summary>The node control editing the current node; this tree has no editors, so always null.</summary>
        public NodeControls.NodeControl CurrentEditorOwner { get; set; }
    }

    /// <summary>
    /// Header drawing and measuring: the handler draws into Bounds (setting Handled to skip the default
    /// drawing), or raises Width/Height above the default measure.
    /// </summary>
    public class TreeViewHeaderDrawArgs : EventArgs
    {
        public TreeViewHeaderDrawArgs(Graphics graphics, TreeColumn column, Rectangle bounds, Font font)
        {
            Graphics = graphics;
            Column = column;
            Bounds = bounds;
            Font = font;
            Width = bounds.Width;
            Height = bounds.Height;
        }

        public Graphics Graphics { get; private set; }
        public TreeColumn Column { get; private set; }
        public Rectangle Bounds { get; private set; }
        public Font Font { get; private set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Handled { get; set; }
    }

    public class TreeViewHeaderDrawBackgroundArgs : TreeViewHeaderDrawArgs
    {
        public TreeViewHeaderDrawBackgroundArgs(Graphics graphics, TreeColumn column, Rectangle bounds, Font font, bool hot)
            : base(graphics, column, bounds, font)
        {
            Hot = hot;
        }

        public bool Hot { get; private set; }
    }

    public class TreeColumnEventArgs : EventArgs
    {
        public TreeColumnEventArgs(TreeColumn column)
        {
            Column = column;
        }

        public TreeColumn Column { get; private set; }
    }
}
