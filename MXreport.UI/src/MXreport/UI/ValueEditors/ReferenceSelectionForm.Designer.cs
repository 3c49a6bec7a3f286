using System.Windows.Forms;

namespace MXreport.UI.ValueEditors
{
    partial class ReferenceSelectionForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.lvSource = new System.Windows.Forms.ListView();
            this.pnlSource = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblSourceCount = new System.Windows.Forms.Label();
            this.pnlQuickSearch = new System.Windows.Forms.Panel();
            this.tbSourceFilter = new System.Windows.Forms.TextBox();
            this.lblQuickSearch = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.pnlDest = new System.Windows.Forms.Panel();
            this.lvDest = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblDestCount = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tbDestFilter = new System.Windows.Forms.TextBox();
            this.lbDestFilter = new System.Windows.Forms.Label();
            this.pnlMoveItems = new System.Windows.Forms.Panel();
            this.btnRemoveAll = new System.Windows.Forms.Button();
            this.btnAddAll = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.pnlSource.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlQuickSearch.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.pnlDest.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.pnlMoveItems.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 132;
            // 
            // lvSource
            // 
            this.lvSource.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.lvSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvSource.FullRowSelect = true;
            this.lvSource.Location = new System.Drawing.Point(12, 35);
            this.lvSource.Name = "lvSource";
            this.lvSource.ShowGroups = false;
            this.lvSource.Size = new System.Drawing.Size(280, 369);
            this.lvSource.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvSource.TabIndex = 0;
            this.lvSource.UseCompatibleStateImageBehavior = false;
            this.lvSource.View = System.Windows.Forms.View.Details;
            this.lvSource.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ListView_ColumnClick);
            this.lvSource.DoubleClick += new System.EventHandler(this.lvSource_DoubleClick);
            // 
            // pnlSource
            // 
            this.pnlSource.Controls.Add(this.lvSource);
            this.pnlSource.Controls.Add(this.panel1);
            this.pnlSource.Controls.Add(this.pnlQuickSearch);
            this.pnlSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSource.Location = new System.Drawing.Point(0, 0);
            this.pnlSource.Name = "pnlSource";
            this.pnlSource.Padding = new System.Windows.Forms.Padding(12, 8, 8, 0);
            this.pnlSource.Size = new System.Drawing.Size(300, 422);
            this.pnlSource.TabIndex = 6;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblSourceCount);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(12, 404);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(280, 18);
            this.panel1.TabIndex = 9;
            // 
            // lblSourceCount
            // 
            this.lblSourceCount.AutoSize = true;
            this.lblSourceCount.Location = new System.Drawing.Point(5, 3);
            this.lblSourceCount.Name = "lblSourceCount";
            this.lblSourceCount.Size = new System.Drawing.Size(38, 13);
            this.lblSourceCount.TabIndex = 0;
            this.lblSourceCount.Text = "Count:";
            // 
            // pnlQuickSearch
            // 
            this.pnlQuickSearch.Controls.Add(this.tbSourceFilter);
            this.pnlQuickSearch.Controls.Add(this.lblQuickSearch);
            this.pnlQuickSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlQuickSearch.Location = new System.Drawing.Point(12, 8);
            this.pnlQuickSearch.Name = "pnlQuickSearch";
            this.pnlQuickSearch.Size = new System.Drawing.Size(280, 27);
            this.pnlQuickSearch.TabIndex = 8;
            // 
            // tbSourceFilter
            // 
            this.tbSourceFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSourceFilter.Location = new System.Drawing.Point(74, 3);
            this.tbSourceFilter.Name = "tbSourceFilter";
            this.tbSourceFilter.Size = new System.Drawing.Size(206, 20);
            this.tbSourceFilter.TabIndex = 1;
            this.tbSourceFilter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbQuickSearch_KeyPress);
            this.tbSourceFilter.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbSourceFilter_KeyUp);
            // 
            // lblQuickSearch
            // 
            this.lblQuickSearch.AutoSize = true;
            this.lblQuickSearch.Location = new System.Drawing.Point(5, 6);
            this.lblQuickSearch.Name = "lblQuickSearch";
            this.lblQuickSearch.Size = new System.Drawing.Size(63, 13);
            this.lblQuickSearch.TabIndex = 0;
            this.lblQuickSearch.Text = "&Quick Filter:";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(561, 1);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Controls.Add(this.btnOK);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 422);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(647, 34);
            this.pnlBottom.TabIndex = 5;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(480, 1);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.pnlSource);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.pnlDest);
            this.splitContainer.Panel2.Controls.Add(this.pnlMoveItems);
            this.splitContainer.Size = new System.Drawing.Size(647, 422);
            this.splitContainer.SplitterDistance = 300;
            this.splitContainer.TabIndex = 7;
            this.splitContainer.TabStop = false;
            // 
            // pnlDest
            // 
            this.pnlDest.Controls.Add(this.lvDest);
            this.pnlDest.Controls.Add(this.panel2);
            this.pnlDest.Controls.Add(this.panel3);
            this.pnlDest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDest.Location = new System.Drawing.Point(40, 0);
            this.pnlDest.Name = "pnlDest";
            this.pnlDest.Padding = new System.Windows.Forms.Padding(8, 8, 12, 0);
            this.pnlDest.Size = new System.Drawing.Size(303, 422);
            this.pnlDest.TabIndex = 7;
            // 
            // lvDest
            // 
            this.lvDest.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.lvDest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvDest.FullRowSelect = true;
            this.lvDest.Location = new System.Drawing.Point(8, 35);
            this.lvDest.Name = "lvDest";
            this.lvDest.ShowGroups = false;
            this.lvDest.Size = new System.Drawing.Size(283, 369);
            this.lvDest.TabIndex = 0;
            this.lvDest.UseCompatibleStateImageBehavior = false;
            this.lvDest.View = System.Windows.Forms.View.Details;
            this.lvDest.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ListView_ColumnClick);
            this.lvDest.DoubleClick += new System.EventHandler(this.lvDest_DoubleClick);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Width = 132;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblDestCount);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(8, 404);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(283, 18);
            this.panel2.TabIndex = 9;
            // 
            // lblDestCount
            // 
            this.lblDestCount.AutoSize = true;
            this.lblDestCount.Location = new System.Drawing.Point(5, 3);
            this.lblDestCount.Name = "lblDestCount";
            this.lblDestCount.Size = new System.Drawing.Size(38, 13);
            this.lblDestCount.TabIndex = 0;
            this.lblDestCount.Text = "Count:";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.tbDestFilter);
            this.panel3.Controls.Add(this.lbDestFilter);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(8, 8);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(283, 27);
            this.panel3.TabIndex = 8;
            // 
            // tbDestFilter
            // 
            this.tbDestFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDestFilter.Location = new System.Drawing.Point(74, 3);
            this.tbDestFilter.Name = "tbDestFilter";
            this.tbDestFilter.Size = new System.Drawing.Size(209, 20);
            this.tbDestFilter.TabIndex = 1;
            this.tbDestFilter.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbDestFilter_KeyUp);
            // 
            // lbDestFilter
            // 
            this.lbDestFilter.AutoSize = true;
            this.lbDestFilter.Location = new System.Drawing.Point(5, 6);
            this.lbDestFilter.Name = "lbDestFilter";
            this.lbDestFilter.Size = new System.Drawing.Size(63, 13);
            this.lbDestFilter.TabIndex = 0;
            this.lbDestFilter.Text = "Quick &Filter:";
            // 
            // pnlMoveItems
            // 
            this.pnlMoveItems.Controls.Add(this.btnRemoveAll);
            this.pnlMoveItems.Controls.Add(this.btnAddAll);
            this.pnlMoveItems.Controls.Add(this.btnRemove);
            this.pnlMoveItems.Controls.Add(this.btnAdd);
            this.pnlMoveItems.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlMoveItems.Location = new System.Drawing.Point(0, 0);
            this.pnlMoveItems.Name = "pnlMoveItems";
            this.pnlMoveItems.Size = new System.Drawing.Size(40, 422);
            this.pnlMoveItems.TabIndex = 0;
            // 
            // btnRemoveAll
            // 
            this.btnRemoveAll.Location = new System.Drawing.Point(4, 189);
            this.btnRemoveAll.Name = "btnRemoveAll";
            this.btnRemoveAll.Size = new System.Drawing.Size(33, 23);
            this.btnRemoveAll.TabIndex = 5;
            this.btnRemoveAll.Text = "<<";
            this.btnRemoveAll.UseVisualStyleBackColor = true;
            this.btnRemoveAll.Click += new System.EventHandler(this.btnRemoveAll_Click);
            // 
            // btnAddAll
            // 
            this.btnAddAll.Location = new System.Drawing.Point(4, 160);
            this.btnAddAll.Name = "btnAddAll";
            this.btnAddAll.Size = new System.Drawing.Size(33, 23);
            this.btnAddAll.TabIndex = 4;
            this.btnAddAll.Text = ">>";
            this.btnAddAll.UseVisualStyleBackColor = true;
            this.btnAddAll.Click += new System.EventHandler(this.btnAddAll_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(4, 118);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(33, 23);
            this.btnRemove.TabIndex = 1;
            this.btnRemove.Text = "&<";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(4, 89);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(33, 23);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "&>";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // ReferenceSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(647, 456);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.pnlBottom);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 340);
            this.Name = "ReferenceSelectionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select one or more objects";
            this.Load += new System.EventHandler(this.ReferenceSelectionForm_Load);
            this.pnlSource.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlQuickSearch.ResumeLayout(false);
            this.pnlQuickSearch.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.pnlDest.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.pnlMoveItems.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ListView lvSource;
        private ColumnHeader columnHeader1;
        private Panel pnlSource;
        private Button btnCancel;
        private Panel pnlBottom;
        private Button btnOK;
        private Panel pnlQuickSearch;
        private Label lblQuickSearch;
        private TextBox tbSourceFilter;
        private SplitContainer splitContainer;
        private Panel pnlMoveItems;
        private Button btnRemove;
        private Button btnAdd;
        private Panel pnlDest;
        private ListView lvDest;
        private ColumnHeader columnHeader2;
        private Panel panel3;
        private TextBox tbDestFilter;
        private Label lbDestFilter;
        private Button btnRemoveAll;
        private Button btnAddAll;
        private Label lblDestCount;
        private Label lblSourceCount;
        private Panel panel1;
        private Panel panel2;
    }
}
