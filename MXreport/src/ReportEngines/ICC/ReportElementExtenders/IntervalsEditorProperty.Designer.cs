namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    partial class IntervalsEditorProperty
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.dgvIntervals = new System.Windows.Forms.DataGridView();
            this.clmnFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.llAdd = new System.Windows.Forms.LinkLabel();
            this.llRemove = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.btnAddInterval = new System.Windows.Forms.Button();
            this.btnRemoveInterval = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvIntervals)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(7, 31);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Custom Intervals";
            // 
            // dgvIntervals
            // 
            this.dgvIntervals.AllowUserToAddRows = false;
            this.dgvIntervals.AllowUserToDeleteRows = false;
            this.dgvIntervals.AllowUserToResizeColumns = false;
            this.dgvIntervals.AllowUserToResizeRows = false;
            this.dgvIntervals.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dgvIntervals.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvIntervals.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvIntervals.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvIntervals.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvIntervals.ColumnHeadersHeight = 21;
            this.dgvIntervals.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvIntervals.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmnFrom,
            this.clmnTo,
            this.clmnTitle});
            this.dgvIntervals.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvIntervals.Location = new System.Drawing.Point(152, 31);
            this.dgvIntervals.Margin = new System.Windows.Forms.Padding(4);
            this.dgvIntervals.MultiSelect = false;
            this.dgvIntervals.Name = "dgvIntervals";
            this.dgvIntervals.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvIntervals.RowHeadersVisible = false;
            this.dgvIntervals.RowTemplate.Height = 26;
            this.dgvIntervals.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvIntervals.Size = new System.Drawing.Size(264, 186);
            this.dgvIntervals.TabIndex = 5;
            // 
            // clmnFrom
            // 
            this.clmnFrom.DataPropertyName = "StartAsStr";
            this.clmnFrom.HeaderText = "From";
            this.clmnFrom.Name = "clmnFrom";
            this.clmnFrom.Width = 65;
            // 
            // clmnTo
            // 
            this.clmnTo.DataPropertyName = "EndAsStr";
            this.clmnTo.HeaderText = "To";
            this.clmnTo.Name = "clmnTo";
            this.clmnTo.Width = 65;
            // 
            // clmnTitle
            // 
            this.clmnTitle.DataPropertyName = "Title";
            this.clmnTitle.HeaderText = "Title";
            this.clmnTitle.Name = "clmnTitle";
            this.clmnTitle.Width = 65;
            // 
            // llAdd
            // 
            this.llAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llAdd.AutoSize = true;
            this.llAdd.Location = new System.Drawing.Point(59, 47);
            this.llAdd.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.llAdd.Name = "llAdd";
            this.llAdd.Size = new System.Drawing.Size(76, 20);
            this.llAdd.TabIndex = 6;
            this.llAdd.TabStop = true;
            this.llAdd.Text = "Add interval";
            this.llAdd.UseCompatibleTextRendering = true;
            this.llAdd.Visible = false;
            this.llAdd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // llRemove
            // 
            this.llRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llRemove.AutoSize = true;
            this.llRemove.Location = new System.Drawing.Point(-11, 47);
            this.llRemove.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.llRemove.Name = "llRemove";
            this.llRemove.Size = new System.Drawing.Size(55, 20);
            this.llRemove.TabIndex = 7;
            this.llRemove.TabStop = true;
            this.llRemove.Text = "Remove";
            this.llRemove.UseCompatibleTextRendering = true;
            this.llRemove.Visible = false;
            this.llRemove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llRemove_LinkClicked);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label2.Location = new System.Drawing.Point(144, 220);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(275, 17);
            this.label2.TabIndex = 8;
            this.label2.Text = "Use star symbol (*) to specify infinite value";
            // 
            // btnAddInterval
            // 
            this.btnAddInterval.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddInterval.FlatAppearance.BorderSize = 0;
            this.btnAddInterval.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddInterval.Image = global::MXreport.Properties.Resources.Plus;
            this.btnAddInterval.Location = new System.Drawing.Point(331, 0);
            this.btnAddInterval.Margin = new System.Windows.Forms.Padding(4);
            this.btnAddInterval.Name = "btnAddInterval";
            this.btnAddInterval.Size = new System.Drawing.Size(39, 28);
            this.btnAddInterval.TabIndex = 9;
            this.btnAddInterval.UseVisualStyleBackColor = true;
            this.btnAddInterval.Click += new System.EventHandler(this.btnAddInterval_Click);
            // 
            // btnRemoveInterval
            // 
            this.btnRemoveInterval.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveInterval.FlatAppearance.BorderSize = 0;
            this.btnRemoveInterval.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoveInterval.Image = global::MXreport.Properties.Resources.Minus;
            this.btnRemoveInterval.Location = new System.Drawing.Point(377, 0);
            this.btnRemoveInterval.Margin = new System.Windows.Forms.Padding(4);
            this.btnRemoveInterval.Name = "btnRemoveInterval";
            this.btnRemoveInterval.Size = new System.Drawing.Size(39, 28);
            this.btnRemoveInterval.TabIndex = 10;
            this.btnRemoveInterval.UseVisualStyleBackColor = true;
            this.btnRemoveInterval.Click += new System.EventHandler(this.btnRemoveInterval_Click);
            // 
            // IntervalsEditorProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnRemoveInterval);
            this.Controls.Add(this.btnAddInterval);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.llRemove);
            this.Controls.Add(this.llAdd);
            this.Controls.Add(this.dgvIntervals);
            this.Controls.Add(this.label1);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "IntervalsEditorProperty";
            this.Size = new System.Drawing.Size(423, 250);
            ((System.ComponentModel.ISupportInitialize)(this.dgvIntervals)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView dgvIntervals;
        private System.Windows.Forms.LinkLabel llAdd;
        private System.Windows.Forms.LinkLabel llRemove;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnFrom;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnTo;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnTitle;
        private System.Windows.Forms.Button btnAddInterval;
        private System.Windows.Forms.Button btnRemoveInterval;
    }
}
