/*
 * Adapts a tree of NodeHelper objects under a row-less root to the tree view's ITreeModel
 * interface. A path is an array of NodeHelper objects from the top level down; it is built by
 * climbing ParentNode links and resolved by matching each element against successive Children
 * lists. The model detects no changes by itself and raises events only when its On... methods are
 * called, so those calls must follow any edit of Children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyronex.UI.Tree;

namespace MXreport.ReportDataView
{
    /// <summary>
    /// Represents the data that goes into node
    /// </summary>
    internal class TreeDataModel : ITreeModel
    {
        private NodeHelper _root;

        public NodeHelper Root
        {
            get { return _root; }
        }

        public List<NodeHelper> Nodes
        {
            get { return _root.Children; }
        }

        public TreeDataModel()
        {
            _root = new NodeHelper(null);
        }

        public TreePath GetPath(NodeHelper node)
        {
            if (node == _root)
                return TreePath.Empty;

            // Pushing while climbing and then Stack.ToArray gives top-first order, e.g. root > A >
            // B yields [A, B]; a node whose ParentNode chain ends in null before the root fails
            // with NullReferenceException.
            Stack<object> stack = new Stack<object>();
            while (node != _root)
            {
                stack.Push(node);
                node = node.ParentNode;
            }
            return new TreePath(stack.ToArray());
        }

        public NodeHelper FindNode(TreePath path)
        {
            if (path.IsEmpty())
                return _root;
            else
                return FindNode(_root, path, 0);
        }

        /// <summary>
        /// Matches nodes by reference one level at a time and returns null as soon as an element is
        /// not among the current children, e.g. a node already removed.
        /// </summary>
        private NodeHelper FindNode(NodeHelper root, TreePath path, int level)
        {
            foreach (NodeHelper node in root.Children)
            {
                if (node == path.FullPath[level])
                {
                    if (level == path.FullPath.Length - 1)
                        return node;
                    else
                        return FindNode(node, path, level + 1);
                }
            }
            return null;
        }

        public System.Collections.IEnumerable GetChildren(TreePath treePath)
        {
            // An unresolvable path yields no children rather than throwing.
            NodeHelper node = FindNode(treePath);
            if (node != null)
            {
                foreach (NodeHelper child in node.Children)
                    yield return child;
            }
        }

        public bool IsLeaf(TreePath treePath)
        {
            // Unlike GetChildren, an unknown path throws ArgumentException.
            NodeHelper node = FindNode(treePath);
            if (node != null)
                return node.IsLeaf;
            else
                throw new ArgumentException("treePath");
        }

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        internal void OnNodesChanged(TreeModelEventArgs args)
        {
            if (NodesChanged != null)
                NodesChanged(this, args);
        }

        public event EventHandler<TreePathEventArgs> StructureChanged;
        public void OnStructureChanged(TreePathEventArgs args)
        {
            if (StructureChanged != null)
                StructureChanged(this, args);
        }

        public event EventHandler<TreeModelEventArgs> NodesInserted;
        internal void OnNodeInserted(NodeHelper parent, int index, NodeHelper node)
        {
            // Args carry the parent's path with a single index and node, and are built only when
            // someone listens.
            if (NodesInserted != null)
            {
                TreeModelEventArgs args = new TreeModelEventArgs(GetPath(parent), new int[] { index }, new object[] { node });
                NodesInserted(this, args);
            }
        }

        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        internal void OnNodeRemoved(NodeHelper parent, int index, NodeHelper node)
        {
            // Built the same way as for insertion, so the parent must still be attached to the
            // tree when this is called.
            if (NodesRemoved != null)
            {
                TreeModelEventArgs args = new TreeModelEventArgs(GetPath(parent), new int[] { index }, new object[] { node });
                NodesRemoved(this, args);
            }
        }
    }
}
