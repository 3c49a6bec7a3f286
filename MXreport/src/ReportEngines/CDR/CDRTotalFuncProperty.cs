/*
 * Shows a report column's footer aggregate functions as checkable nodes in a tree drop-down and
 * lets the user choose which are enabled. InitControl builds the nodes from ReportColumn.Footer,
 * skipping None entries and pre-checking enabled ones. SaveData writes the checked nodes back
 * through each node's Tag and requests a full refresh. LoadData does nothing.
 */
using System;
using System.Windows.Forms;
using Cyronex.Utils;
using MXreport.ReportDataView;
using Cyronex.UI.Combos;

namespace MXreport.ReportEngines.CDR
{
    public class CDRTotalFuncProperty : BaseColumnProperty
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Label lblSummary;
        private CheckCombo clbSummary;

        public CDRTotalFuncProperty()
        {
            InitializeComponent();
        }

        internal override void InitControl()
        {
            clbSummary.BeginUpdate();
            try
            {
                // Both lists are cleared so repeated calls neither duplicate nodes nor keep stale
                // checks.
                clbSummary.TreeDropDown.Nodes.Clear();
                clbSummary.CheckedItems.Clear();
                foreach (AggregateFunction agf in ReportColumn.Footer)
                {
                    if (agf.Type == AggregateFunctions.None)
                        continue;
                            
                    TreeNode node = new TreeNode(agf.DisplayName);
                    // SaveData casts this Tag back to write the check state, so every node needs
                    // one.
                    node.Tag = agf;
                    node.Checked = agf.Checked;
                    clbSummary.TreeDropDown.Nodes.Add(node);
                    if (node.Checked)
                    {
                        // SaveData reads CheckedItems, not node.Checked, so this list must match
                        // the nodes from the start.
                        clbSummary.CheckedItems.Add(node);
                    }
                }
            }
            finally
            {
                // Runs in finally so a failure partway through filling still ends the update begun
                // above.
                clbSummary.EndUpdate(); 
                clbSummary.Invalidate();                
            }        
        }

        internal override RefreshMethod SaveData()
        {
            // Clearing every flag first leaves unchecked and None entries false, since None
            // entries never become nodes.
            foreach (AggregateFunction agf in ReportColumn.Footer)
            {
                agf.Checked = false;
            }

            foreach (TreeNode node in clbSummary.CheckedItems)
            {
                ((AggregateFunction)node.Tag).Checked = true;
            }

            return RefreshMethod.FullRefresh;
        }

        internal override void LoadData()
        {
        }

        internal override bool CanHideParentWindow
        {
            // False while the drop-down is open.
            get { return !clbSummary.DroppedDown; }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSummary = new System.Windows.Forms.Label();
            this.clbSummary = new Cyronex.UI.Combos.CheckCombo();
            this.SuspendLayout();
            // 
            // lblSummary
            // 
            this.lblSummary.AutoSize = true;
            this.lblSummary.BackColor = System.Drawing.Color.Transparent;
            this.lblSummary.Location = new System.Drawing.Point(5, 4);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(50, 13);
            this.lblSummary.TabIndex = 10;
            this.lblSummary.Text = "Summary";
            // 
            // clbSummary
            // 
            this.clbSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.clbSummary.Location = new System.Drawing.Point(114, 2);
            this.clbSummary.Name = "clbSummary";
            this.clbSummary.ReadOnly = true;
            this.clbSummary.Size = new System.Drawing.Size(198, 20);
            this.clbSummary.TabIndex = 11;
            this.clbSummary.TreeImageList = null;
            // 
            // TotalFuncProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.clbSummary);
            this.Name = "TotalFuncProperty";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
