/*
 * Provides the property-page control for a service-level column. It edits the answer-time
 * threshold and the set of call-type columns used as the denominator. LoadData copies the
 * extender's settings into the controls. SaveData writes them back. The checkbox handlers keep the
 * "all inbound calls" box and the four call-type boxes consistent with each other.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    public class ServiceLevelProperty : MXreport.ReportDataView.BaseColumnProperty
    {
        #region private members
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown Threshold;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chbInbound;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel pnlCallTypes;
        private System.Windows.Forms.CheckBox chbDropped;
        private System.Windows.Forms.CheckBox chbAbandoned;
        private System.Windows.Forms.CheckBox chbRedirected;
        private System.Windows.Forms.CheckBox chbAnswered;
        
        #endregion
       /// <summary>
       /// Each call-type checkbox carries a data column name in its Tag. LoadData and SaveData
       /// match these names against the extender's DenominatorColumns list.
       /// </summary>
       public ServiceLevelProperty()
        {
            InitializeComponent();
            chbAnswered.Tag = "SYS_ANSWERED";
            chbDropped.Tag = "SYS_DROPPED";
            chbRedirected.Tag = "SYS_OVERFLOWED";
            chbAbandoned.Tag = "SYS_ABANDONED";
        }
       /// <summary>
       /// The cast yields null if the column's extender is not a ServiceLevelExtender.
       /// </summary>
       private ServiceLevelExtender Extender
       {
           get
           {
               return ReportColumn.Extender as ServiceLevelExtender;
           }
       }
        internal override void LoadData()
        {
            // The designer range is 0 to 5000. NumericUpDown throws if the stored threshold falls
            // outside it.
            Threshold.Value = Extender.AnswerTimeThreshold;
            foreach (CheckBox c in pnlCallTypes.Controls.OfType<CheckBox>())
            {
                if (c.Tag is string)
                {
                    // A box is checked only if its tag name is already in the denominator list.
                    // Setting Checked fires the change handlers while the boxes load.
                    c.Checked = Extender.DenominatorColumns.Contains(c.Tag as String);
                }
            }
            // Runs once more after all boxes are set, so "all inbound calls" turns on when every
            // call type is selected.
            CheckConsistency();
        }
        internal override MXreport.ReportDataView.RefreshMethod SaveData()
        {
            Extender.AnswerTimeThreshold = (int)Threshold.Value;
            // The list is rebuilt from scratch. A column name that no checkbox carries is dropped
            // on save.
            Extender.DenominatorColumns.Clear();
            foreach (CheckBox c in pnlCallTypes.Controls.OfType<CheckBox>())
            {
                if (c.Checked && c.Tag is string)
                {
                    Extender.DenominatorColumns.Add(c.Tag as string);
                }
            }
            // Tells the caller that only this column needs refreshing after the change.
            return MXreport.ReportDataView.RefreshMethod.ThisColumn;
        }
        #region private methods
        /// <summary>
        /// When "all inbound calls" is checked, the panel is disabled so its boxes stay all
        /// checked. "Answered" is always forced on and never editable.
        /// </summary>
        private void EnDisableControls()
        {
            pnlCallTypes.Enabled = !chbInbound.Checked;
            chbAnswered.Checked = true;
            chbAnswered.Enabled = false;
        }
        private void chbInbound_CheckedChanged(object sender, EventArgs e)
        {
            // Checking "all inbound calls" selects every call type. The box itself is not saved;
            // it is derived from the four call types.
            if (chbInbound.Checked)
            {
                foreach (Control c in pnlCallTypes.Controls)
                {
                    if (c is CheckBox)
                    {
                        (c as CheckBox).Checked = true;
                    }
                }
            }
            EnDisableControls();
        }
        private void chbAnswered_CheckedChanged(object sender, EventArgs e)
        {
            CheckConsistency();
        }
        /// <summary>
        /// All four panel boxes share this handler. If every one is checked, "all inbound calls" is
        /// turned on, which in turn fires its own handler.
        /// </summary>
        private void CheckConsistency()
        {
            bool allChecked = true;
            foreach (Control c in pnlCallTypes.Controls)
            {
                if (c is CheckBox && ! (c as CheckBox).Checked)
                {
                    allChecked = false;
                    break;
                }
            }
            // Only switches "all inbound calls" on, never off. Unchecking a call type leaves that
            // box as the user set it.
            if (allChecked && !chbInbound.Checked)
            {
                chbInbound.Checked = allChecked;
            }
            EnDisableControls();
        }
        #endregion
        #region Component Designer generated code - do not change it manually!
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.Threshold = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.chbInbound = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.pnlCallTypes = new System.Windows.Forms.Panel();
            this.chbDropped = new System.Windows.Forms.CheckBox();
            this.chbAbandoned = new System.Windows.Forms.CheckBox();
            this.chbRedirected = new System.Windows.Forms.CheckBox();
            this.chbAnswered = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.Threshold)).BeginInit();
            this.pnlCallTypes.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(177, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Percentage of calls answered within";
            // 
            // Threshold
            // 
            this.Threshold.AutoSize = true;
            this.Threshold.Location = new System.Drawing.Point(188, 4);
            this.Threshold.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.Threshold.Name = "Threshold";
            this.Threshold.Size = new System.Drawing.Size(60, 20);
            this.Threshold.TabIndex = 1;
            this.Threshold.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(254, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "seconds";
            // 
            // chbInbound
            // 
            this.chbInbound.AutoSize = true;
            this.chbInbound.Location = new System.Drawing.Point(81, 37);
            this.chbInbound.Name = "chbInbound";
            this.chbInbound.Size = new System.Drawing.Size(101, 17);
            this.chbInbound.TabIndex = 3;
            this.chbInbound.Text = "all inbound calls";
            this.chbInbound.UseVisualStyleBackColor = true;
            this.chbInbound.CheckedChanged += new System.EventHandler(this.chbInbound_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(19, 37);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "relative to:";
            // 
            // pnlCallTypes
            // 
            this.pnlCallTypes.Controls.Add(this.chbDropped);
            this.pnlCallTypes.Controls.Add(this.chbAbandoned);
            this.pnlCallTypes.Controls.Add(this.chbRedirected);
            this.pnlCallTypes.Controls.Add(this.chbAnswered);
            this.pnlCallTypes.Location = new System.Drawing.Point(87, 56);
            this.pnlCallTypes.Name = "pnlCallTypes";
            this.pnlCallTypes.Size = new System.Drawing.Size(191, 94);
            this.pnlCallTypes.TabIndex = 5;
            // 
            // chbDropped
            // 
            this.chbDropped.AutoSize = true;
            this.chbDropped.Location = new System.Drawing.Point(10, 72);
            this.chbDropped.Name = "chbDropped";
            this.chbDropped.Size = new System.Drawing.Size(90, 17);
            this.chbDropped.TabIndex = 12;
            this.chbDropped.Text = "disconnected";
            this.chbDropped.UseVisualStyleBackColor = true;
            this.chbDropped.CheckedChanged += new System.EventHandler(this.chbAnswered_CheckedChanged);
            // 
            // chbAbandoned
            // 
            this.chbAbandoned.AutoSize = true;
            this.chbAbandoned.Location = new System.Drawing.Point(10, 49);
            this.chbAbandoned.Name = "chbAbandoned";
            this.chbAbandoned.Size = new System.Drawing.Size(80, 17);
            this.chbAbandoned.TabIndex = 11;
            this.chbAbandoned.Text = "abandoned";
            this.chbAbandoned.UseVisualStyleBackColor = true;
            this.chbAbandoned.CheckedChanged += new System.EventHandler(this.chbAnswered_CheckedChanged);
            // 
            // chbRedirected
            // 
            this.chbRedirected.AutoSize = true;
            this.chbRedirected.Location = new System.Drawing.Point(10, 26);
            this.chbRedirected.Name = "chbRedirected";
            this.chbRedirected.Size = new System.Drawing.Size(73, 17);
            this.chbRedirected.TabIndex = 10;
            this.chbRedirected.Text = "redirected";
            this.chbRedirected.UseVisualStyleBackColor = true;
            this.chbRedirected.CheckedChanged += new System.EventHandler(this.chbAnswered_CheckedChanged);
            // 
            // chbAnswered
            // 
            this.chbAnswered.AutoSize = true;
            this.chbAnswered.Enabled = false;
            this.chbAnswered.Location = new System.Drawing.Point(10, 3);
            this.chbAnswered.Name = "chbAnswered";
            this.chbAnswered.Size = new System.Drawing.Size(72, 17);
            this.chbAnswered.TabIndex = 9;
            this.chbAnswered.Text = "answered";
            this.chbAnswered.UseVisualStyleBackColor = true;
            this.chbAnswered.CheckedChanged += new System.EventHandler(this.chbAnswered_CheckedChanged);
            // 
            // ServiceLevelProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlCallTypes);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.chbInbound);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.Threshold);
            this.Controls.Add(this.label1);
            this.Name = "ServiceLevelProperty";
            this.Size = new System.Drawing.Size(317, 159);
            ((System.ComponentModel.ISupportInitialize)(this.Threshold)).EndInit();
            this.pnlCallTypes.ResumeLayout(false);
            this.pnlCallTypes.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion        
    }
}
