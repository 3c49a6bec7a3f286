namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    partial class AggregateFunctionsProperty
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvFunctions = new System.Windows.Forms.DataGridView();
            this.lbl = new System.Windows.Forms.Label();
            this.clmnCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.clmnFunction = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFunctions)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvFunctions
            // 
            this.dgvFunctions.AllowUserToAddRows = false;
            this.dgvFunctions.AllowUserToDeleteRows = false;
            this.dgvFunctions.AllowUserToResizeColumns = false;
            this.dgvFunctions.AllowUserToResizeRows = false;
            this.dgvFunctions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvFunctions.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvFunctions.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvFunctions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvFunctions.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvFunctions.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvFunctions.ColumnHeadersHeight = 21;
            this.dgvFunctions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvFunctions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmnCheck,
            this.clmnFunction,
            this.clmnTitle});
            this.dgvFunctions.Location = new System.Drawing.Point(152, 6);
            this.dgvFunctions.Margin = new System.Windows.Forms.Padding(4);
            this.dgvFunctions.MultiSelect = false;
            this.dgvFunctions.Name = "dgvFunctions";
            this.dgvFunctions.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvFunctions.RowHeadersVisible = false;
            this.dgvFunctions.RowTemplate.Height = 28;
            this.dgvFunctions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvFunctions.Size = new System.Drawing.Size(264, 123);
            this.dgvFunctions.TabIndex = 4;
            // 
            // lbl
            // 
            this.lbl.AutoSize = true;
            this.lbl.Location = new System.Drawing.Point(5, 6);
            this.lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl.Name = "lbl";
            this.lbl.Size = new System.Drawing.Size(112, 17);
            this.lbl.TabIndex = 5;
            this.lbl.Text = "Output functions";
            // 
            // clmnCheck
            // 
            this.clmnCheck.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.clmnCheck.DataPropertyName = "Enabled";
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.NullValue = false;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.White;
            this.clmnCheck.DefaultCellStyle = dataGridViewCellStyle1;
            this.clmnCheck.HeaderText = "";
            this.clmnCheck.MinimumWidth = 25;
            this.clmnCheck.Name = "clmnCheck";
            this.clmnCheck.Width = 25;
            // 
            // clmnFunction
            // 
            this.clmnFunction.DataPropertyName = "FunctionName";
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            this.clmnFunction.DefaultCellStyle = dataGridViewCellStyle2;
            this.clmnFunction.HeaderText = "Function";
            this.clmnFunction.MinimumWidth = 30;
            this.clmnFunction.Name = "clmnFunction";
            this.clmnFunction.ReadOnly = true;
            this.clmnFunction.Width = 83;
            // 
            // clmnTitle
            // 
            this.clmnTitle.DataPropertyName = "Title";
            this.clmnTitle.HeaderText = "Title";
            this.clmnTitle.MinimumWidth = 30;
            this.clmnTitle.Name = "clmnTitle";
            this.clmnTitle.Width = 88;
            // 
            // AggregateFunctionsProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbl);
            this.Controls.Add(this.dgvFunctions);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "AggregateFunctionsProperty";
            this.Size = new System.Drawing.Size(423, 133);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFunctions)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvFunctions;
        private System.Windows.Forms.Label lbl;
        private System.Windows.Forms.DataGridViewCheckBoxColumn clmnCheck;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnFunction;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnTitle;
    }
}
