// Stands in for the maker's UI library (Cyronex.UI.Combos): combo boxes whose drop-down is a TreeView.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Cyronex.UI.Combos
{
    /// <summary>A text box with a button that drops a TreeView down below it.</summary>
    public abstract class TreeDropDownCombo : Control
    {
        private readonly TextBox box = new TextBox { Dock = DockStyle.Fill };
        private readonly Button button = new Button { Dock = DockStyle.Right, Width = 18, Text = "▾", TabStop = false };
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown { Padding = Padding.Empty };
        private readonly ToolStripControlHost host;

        protected TreeDropDownCombo()
        {
            TreeDropDown = new TreeView { BorderStyle = BorderStyle.None, HideSelection = false };
            host = new ToolStripControlHost(TreeDropDown) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false };
            dropDown.Items.Add(host);
            dropDown.Closed += (s, e) => OnDropDownHided();
            button.Click += (s, e) => DroppedDown = !DroppedDown;
            box.Click += (s, e) => { if (box.ReadOnly) DroppedDown = !DroppedDown; };
            Controls.Add(box);
            Controls.Add(button);
            Height = box.PreferredHeight;
        }

        public TreeView TreeDropDown { get; private set; }

        public int DropDownHeigth { get; set; } = 200;

        public bool ReadOnly { get { return box.ReadOnly; } set { box.ReadOnly = value; } }

        public ImageList TreeImageList { get { return TreeDropDown.ImageList; } set { TreeDropDown.ImageList = value; } }

        public override string Text { get { return box.Text; } set { box.Text = value; } }

        public bool DroppedDown
        {
            get { return dropDown.Visible; }
            set
            {
                if (value == dropDown.Visible)
                    return;
                if (value)
                {
                    host.Size = new System.Drawing.Size(Width, DropDownHeigth);
                    dropDown.Show(this, 0, Height);
                    TreeDropDown.Focus();
                }
                else
                    dropDown.Close();
            }
        }

        public void BeginUpdate() { TreeDropDown.BeginUpdate(); }

        public virtual void EndUpdate() { TreeDropDown.EndUpdate(); }

        protected virtual void OnDropDownHided() { }
    }

    /// <summary>Tree with check boxes; the checked items are listed, comma separated, as the text.</summary>
    public class CheckCombo : TreeDropDownCombo
    {
        public CheckCombo()
        {
            TreeDropDown.CheckBoxes = true;
            TreeDropDown.AfterCheck += (s, e) =>
            {
                CheckedItems.Remove(e.Node);
                if (e.Node.Checked)
                    CheckedItems.Add(e.Node);
                UpdateText();
            };
        }

        public List<TreeNode> CheckedItems { get; } = new List<TreeNode>();

        public event EventHandler DropDownHided;

        public void Clear()
        {
            TreeDropDown.Nodes.Clear();
            CheckedItems.Clear();
            UpdateText();
        }

        public override void EndUpdate()
        {
            base.EndUpdate();
            UpdateText();
        }

        protected override void OnDropDownHided()
        {
            DropDownHided?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateText()
        {
            Text = string.Join(", ", CheckedItems.Select(n => n.Text));
        }
    }

    /// <summary>Picks one node of the tree; Value is the text shown.</summary>
    public class TreeCombo : TreeDropDownCombo
    {
        public TreeCombo()
        {
            TreeDropDown.AfterSelect += (s, e) =>
            {
                // Only a pick by the user changes the value; SelectNodeByTag does not.
                if (e.Action == TreeViewAction.Unknown)
                    return;
                Value = e.Node.Text;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public event EventHandler ValueChanged;

        public string Value { get { return Text; } set { Text = value; } }

        public void SelectNodeByTag(object tag)
        {
            TreeDropDown.SelectedNode = Find(TreeDropDown.Nodes, tag);
        }

        private static TreeNode Find(TreeNodeCollection nodes, object tag)
        {
            foreach (TreeNode node in nodes)
            {
                if (Equals(node.Tag, tag))
                    return node;
                TreeNode found = Find(node.Nodes, tag);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
