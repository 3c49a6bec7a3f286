// Stands in for the maker's UI library (Cyronex.UI.ZTreeView): a TreeView with multiple selection
// (Ctrl+click toggles a node, Shift+click selects a range of siblings), shown by node colours.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Cyronex.UI
{
    public class ZTreeView : TreeView
    {
        private List<TreeNode> selectedNodes = new List<TreeNode>();
        private TreeNode anchor;

        public List<TreeNode> SelectedNodes
        {
            get { return selectedNodes; }
            set
            {
                Highlight(false);
                selectedNodes = value ?? new List<TreeNode>();
                Highlight(true);
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            Highlight(false);
            Keys modifiers = ModifierKeys;
            if ((modifiers & Keys.Control) != 0 && e.Action != TreeViewAction.Unknown)
            {
                if (!selectedNodes.Remove(e.Node))
                    selectedNodes.Add(e.Node);
                anchor = e.Node;
            }
            else if ((modifiers & Keys.Shift) != 0 && anchor != null && anchor.Parent == e.Node.Parent && e.Action != TreeViewAction.Unknown)
            {
                selectedNodes.Clear();
                int from = Math.Min(anchor.Index, e.Node.Index), to = Math.Max(anchor.Index, e.Node.Index);
                TreeNodeCollection siblings = e.Node.Parent == null ? Nodes : e.Node.Parent.Nodes;
                for (int i = from; i <= to; i++)
                    selectedNodes.Add(siblings[i]);
            }
            else
            {
                selectedNodes.Clear();
                selectedNodes.Add(e.Node);
                anchor = e.Node;
            }
            Highlight(true);
            base.OnAfterSelect(e);
        }

        // Mono's TreeView selects on mouse up; a pressed node that is not selected is selected on
        // mouse down (after Mono's own handler, which would otherwise start a label edit), so a
        // drag that starts from it carries it.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            TreeNode node = GetNodeAt(e.Location);
            if (node != null && ModifierKeys == Keys.None && !selectedNodes.Contains(node))
                SelectedNode = node;
        }

        private void Highlight(bool on)
        {
            foreach (TreeNode node in selectedNodes)
            {
                node.BackColor = on ? SystemColors.Highlight : Color.Empty;
                node.ForeColor = on ? SystemColors.HighlightText : Color.Empty;
            }
        }

        /// <summary>
        /// Finds the node whose FullPath is path, searching the whole tree below nodes. A path with a
        /// file extension also matches the node named without it.
        /// </summary>
        public TreeNode GetNodeByFullPath(string path, TreeNodeCollection nodes)
        {
            string withoutExtension = path.Substring(0, path.Length - System.IO.Path.GetExtension(path).Length);
            foreach (TreeNode node in nodes)
            {
                if (string.Equals(node.FullPath, path, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(node.FullPath, withoutExtension, StringComparison.OrdinalIgnoreCase))
                    return node;
                TreeNode found = GetNodeByFullPath(path, node.Nodes);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public static class TreeNodeCollectionExtensions
    {
        /// <summary>The first node, at any depth, whose Tag is tag.</summary>
        public static TreeNode NodeByTag(this TreeNodeCollection nodes, object tag)
        {
            foreach (TreeNode node in nodes)
            {
                if (Equals(node.Tag, tag))
                    return node;
                TreeNode found = node.Nodes.NodeByTag(tag);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
