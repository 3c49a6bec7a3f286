using System;

namespace MXreport.Scheduler.Forms
{
    partial class TaskEditor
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskEditor));
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pnlTriggerTime = new System.Windows.Forms.Panel();
            this.dtmTriggerTime = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlTriggerDate = new System.Windows.Forms.Panel();
            this.cbTriggerDay = new System.Windows.Forms.ComboBox();
            this.pnlTriggerPeriodicity = new System.Windows.Forms.Panel();
            this.cbTriggerPeriodicity = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbDateFilter = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.btnRemoveReport = new System.Windows.Forms.Button();
            this.btnSetConditions = new System.Windows.Forms.Button();
            this.btnAddReport = new System.Windows.Forms.Button();
            this.lvReports = new System.Windows.Forms.ListView();
            this.chReportName = new System.Windows.Forms.ColumnHeader();
            this.chReportStatus = new System.Windows.Forms.ColumnHeader();
            this.gbOutput = new System.Windows.Forms.GroupBox();
            this.cbNetworkFolder = new System.Windows.Forms.ComboBox();
            this.chbNetworkFolder = new System.Windows.Forms.CheckBox();
            this.chbLocalFolder = new System.Windows.Forms.CheckBox();
            this.cbFtp = new System.Windows.Forms.ComboBox();
            this.chbFtp = new System.Windows.Forms.CheckBox();
            this.tbEmail = new System.Windows.Forms.TextBox();
            this.chbEmail = new System.Windows.Forms.CheckBox();
            this.chbHTML = new System.Windows.Forms.CheckBox();
            this.chbCSV = new System.Windows.Forms.CheckBox();
            this.chbCSVDataOnly = new System.Windows.Forms.CheckBox();
            this.chbXML = new System.Windows.Forms.CheckBox();
            this.chbExcel2007 = new System.Windows.Forms.CheckBox();
            this.chbPDF = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.tbLocalFolder = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cbConnections = new System.Windows.Forms.ComboBox();
            this.pnlBottom.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.pnlTriggerTime.SuspendLayout();
            this.pnlTriggerDate.SuspendLayout();
            this.pnlTriggerPeriodicity.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.gbOutput.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Controls.Add(this.btnOK);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 566);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(512, 40);
            this.pnlBottom.TabIndex = 12;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(426, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 26;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(345, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 25;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Task Name";
            // 
            // tbName
            // 
            this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbName.Location = new System.Drawing.Point(105, 13);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(395, 20);
            this.tbName.TabIndex = 0;
            this.tbName.TextChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.pnlTriggerTime);
            this.groupBox1.Controls.Add(this.pnlTriggerDate);
            this.groupBox1.Controls.Add(this.pnlTriggerPeriodicity);
            this.groupBox1.Location = new System.Drawing.Point(12, 75);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(488, 57);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Trigger ";
            // 
            // pnlTriggerTime
            // 
            this.pnlTriggerTime.Controls.Add(this.dtmTriggerTime);
            this.pnlTriggerTime.Controls.Add(this.label2);
            this.pnlTriggerTime.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlTriggerTime.Location = new System.Drawing.Point(367, 16);
            this.pnlTriggerTime.Name = "pnlTriggerTime";
            this.pnlTriggerTime.Size = new System.Drawing.Size(117, 38);
            this.pnlTriggerTime.TabIndex = 1;
            this.pnlTriggerTime.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlTriggerTime_Paint);
            // 
            // dtmTriggerTime
            // 
            this.dtmTriggerTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtmTriggerTime.Location = new System.Drawing.Point(27, 6);
            this.dtmTriggerTime.Name = "dtmTriggerTime";
            this.dtmTriggerTime.ShowUpDown = true;
            this.dtmTriggerTime.Size = new System.Drawing.Size(85, 20);
            this.dtmTriggerTime.TabIndex = 4;
            this.dtmTriggerTime.Value = new System.DateTime(2011, 6, 9, 20, 0, 0, 0);
            this.dtmTriggerTime.ValueChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(16, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "at";
            // 
            // pnlTriggerDate
            // 
            this.pnlTriggerDate.Controls.Add(this.cbTriggerDay);
            this.pnlTriggerDate.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlTriggerDate.Location = new System.Drawing.Point(160, 16);
            this.pnlTriggerDate.Name = "pnlTriggerDate";
            this.pnlTriggerDate.Size = new System.Drawing.Size(207, 38);
            this.pnlTriggerDate.TabIndex = 2;
            // 
            // cbTriggerDay
            // 
            this.cbTriggerDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTriggerDay.FormattingEnabled = true;
            this.cbTriggerDay.Items.AddRange(new object[] {
            "Last Sunday of the month"});
            this.cbTriggerDay.Location = new System.Drawing.Point(0, 6);
            this.cbTriggerDay.Name = "cbTriggerDay";
            this.cbTriggerDay.Size = new System.Drawing.Size(197, 21);
            this.cbTriggerDay.TabIndex = 3;
            this.cbTriggerDay.SelectedIndexChanged += new System.EventHandler(this.cbTriggerDay_SelectedIndexChanged);
            // 
            // pnlTriggerPeriodicity
            // 
            this.pnlTriggerPeriodicity.Controls.Add(this.cbTriggerPeriodicity);
            this.pnlTriggerPeriodicity.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlTriggerPeriodicity.Location = new System.Drawing.Point(3, 16);
            this.pnlTriggerPeriodicity.Name = "pnlTriggerPeriodicity";
            this.pnlTriggerPeriodicity.Size = new System.Drawing.Size(157, 38);
            this.pnlTriggerPeriodicity.TabIndex = 0;
            // 
            // cbTriggerPeriodicity
            // 
            this.cbTriggerPeriodicity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTriggerPeriodicity.FormattingEnabled = true;
            this.cbTriggerPeriodicity.Location = new System.Drawing.Point(11, 6);
            this.cbTriggerPeriodicity.Name = "cbTriggerPeriodicity";
            this.cbTriggerPeriodicity.Size = new System.Drawing.Size(135, 21);
            this.cbTriggerPeriodicity.TabIndex = 2;
            this.cbTriggerPeriodicity.SelectedIndexChanged += new System.EventHandler(this.cbTriggerPeriodicity_SelectedIndexChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbDateFilter);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.btnRemoveReport);
            this.groupBox2.Controls.Add(this.btnSetConditions);
            this.groupBox2.Controls.Add(this.btnAddReport);
            this.groupBox2.Controls.Add(this.lvReports);
            this.groupBox2.Location = new System.Drawing.Point(12, 138);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(488, 228);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Reports";
            // 
            // cbDateFilter
            // 
            this.cbDateFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDateFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDateFilter.FormattingEnabled = true;
            this.cbDateFilter.Location = new System.Drawing.Point(308, 22);
            this.cbDateFilter.Name = "cbDateFilter";
            this.cbDateFilter.Size = new System.Drawing.Size(171, 21);
            this.cbDateFilter.TabIndex = 5;
            this.cbDateFilter.SelectedIndexChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(15, 25);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(241, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "Report date filter (relative to report execution time)";
            // 
            // btnRemoveReport
            // 
            this.btnRemoveReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemoveReport.Location = new System.Drawing.Point(359, 194);
            this.btnRemoveReport.Name = "btnRemoveReport";
            this.btnRemoveReport.Size = new System.Drawing.Size(121, 23);
            this.btnRemoveReport.TabIndex = 9;
            this.btnRemoveReport.Text = "Remove report";
            this.btnRemoveReport.UseVisualStyleBackColor = true;
            this.btnRemoveReport.Click += new System.EventHandler(this.btnRemoveReport_Click);
            // 
            // btnSetConditions
            // 
            this.btnSetConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSetConditions.Location = new System.Drawing.Point(233, 194);
            this.btnSetConditions.Name = "btnSetConditions";
            this.btnSetConditions.Size = new System.Drawing.Size(120, 23);
            this.btnSetConditions.TabIndex = 8;
            this.btnSetConditions.Text = "Set conditions...";
            this.btnSetConditions.UseVisualStyleBackColor = true;
            this.btnSetConditions.Click += new System.EventHandler(this.btnSetConditions_Click);
            // 
            // btnAddReport
            // 
            this.btnAddReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddReport.Location = new System.Drawing.Point(117, 194);
            this.btnAddReport.Name = "btnAddReport";
            this.btnAddReport.Size = new System.Drawing.Size(110, 23);
            this.btnAddReport.TabIndex = 7;
            this.btnAddReport.Text = "Add report...";
            this.btnAddReport.UseVisualStyleBackColor = true;
            this.btnAddReport.Click += new System.EventHandler(this.btnAddReport_Click);
            // 
            // lvReports
            // 
            this.lvReports.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvReports.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chReportName,
            this.chReportStatus});
            this.lvReports.FullRowSelect = true;
            this.lvReports.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvReports.HideSelection = false;
            this.lvReports.LabelWrap = false;
            this.lvReports.Location = new System.Drawing.Point(14, 49);
            this.lvReports.MultiSelect = false;
            this.lvReports.Name = "lvReports";
            this.lvReports.Size = new System.Drawing.Size(465, 139);
            this.lvReports.TabIndex = 6;
            this.lvReports.UseCompatibleStateImageBehavior = false;
            this.lvReports.View = System.Windows.Forms.View.Details;
            this.lvReports.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.lvReports_DrawSubItem);
            this.lvReports.SelectedIndexChanged += new System.EventHandler(this.lvReports_SelectedIndexChanged);
            this.lvReports.DoubleClick += new System.EventHandler(this.lvReports_DoubleClick);
            // 
            // chReportName
            // 
            this.chReportName.Text = "Name";
            this.chReportName.Width = 233;
            // 
            // chReportStatus
            // 
            this.chReportStatus.Text = "Status";
            this.chReportStatus.Width = 200;
            // 
            // gbOutput
            // 
            this.gbOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbOutput.Controls.Add(this.cbNetworkFolder);
            this.gbOutput.Controls.Add(this.chbNetworkFolder);
            this.gbOutput.Controls.Add(this.chbLocalFolder);
            this.gbOutput.Controls.Add(this.cbFtp);
            this.gbOutput.Controls.Add(this.chbFtp);
            this.gbOutput.Controls.Add(this.tbEmail);
            this.gbOutput.Controls.Add(this.chbEmail);
            this.gbOutput.Controls.Add(this.chbHTML);
            this.gbOutput.Controls.Add(this.chbCSV);
            this.gbOutput.Controls.Add(this.chbCSVDataOnly);
            this.gbOutput.Controls.Add(this.chbXML);
            this.gbOutput.Controls.Add(this.chbExcel2007);
            this.gbOutput.Controls.Add(this.chbPDF);
            this.gbOutput.Controls.Add(this.label4);
            this.gbOutput.Controls.Add(this.btnBrowse);
            this.gbOutput.Controls.Add(this.tbLocalFolder);
            this.gbOutput.Location = new System.Drawing.Point(12, 372);
            this.gbOutput.Name = "gbOutput";
            this.gbOutput.Size = new System.Drawing.Size(488, 188);
            this.gbOutput.TabIndex = 11;
            this.gbOutput.TabStop = false;
            this.gbOutput.Text = "Output settings";
            // 
            // cbNetworkFolder
            // 
            this.cbNetworkFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbNetworkFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNetworkFolder.FormattingEnabled = true;
            this.cbNetworkFolder.Location = new System.Drawing.Point(194, 50);
            this.cbNetworkFolder.Name = "cbNetworkFolder";
            this.cbNetworkFolder.Size = new System.Drawing.Size(285, 21);
            this.cbNetworkFolder.TabIndex = 14;
            this.cbNetworkFolder.SelectedIndexChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // chbNetworkFolder
            // 
            this.chbNetworkFolder.AutoSize = true;
            this.chbNetworkFolder.Location = new System.Drawing.Point(18, 52);
            this.chbNetworkFolder.Name = "chbNetworkFolder";
            this.chbNetworkFolder.Size = new System.Drawing.Size(167, 17);
            this.chbNetworkFolder.TabIndex = 13;
            this.chbNetworkFolder.Text = "Copy reports to network folder";
            this.chbNetworkFolder.UseVisualStyleBackColor = true;
            this.chbNetworkFolder.CheckedChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // chbLocalFolder
            // 
            this.chbLocalFolder.AutoSize = true;
            this.chbLocalFolder.Checked = true;
            this.chbLocalFolder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbLocalFolder.Location = new System.Drawing.Point(18, 27);
            this.chbLocalFolder.Name = "chbLocalFolder";
            this.chbLocalFolder.Size = new System.Drawing.Size(151, 17);
            this.chbLocalFolder.TabIndex = 10;
            this.chbLocalFolder.Text = "Copy reports to local folder";
            this.chbLocalFolder.UseVisualStyleBackColor = true;
            this.chbLocalFolder.CheckedChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // cbFtp
            // 
            this.cbFtp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFtp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFtp.FormattingEnabled = true;
            this.cbFtp.Location = new System.Drawing.Point(194, 76);
            this.cbFtp.Name = "cbFtp";
            this.cbFtp.Size = new System.Drawing.Size(285, 21);
            this.cbFtp.TabIndex = 16;
            this.cbFtp.SelectedIndexChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // chbFtp
            // 
            this.chbFtp.AutoSize = true;
            this.chbFtp.Location = new System.Drawing.Point(18, 78);
            this.chbFtp.Name = "chbFtp";
            this.chbFtp.Size = new System.Drawing.Size(130, 17);
            this.chbFtp.TabIndex = 15;
            this.chbFtp.Text = "Upload reports to FTP";
            this.chbFtp.UseVisualStyleBackColor = true;
            this.chbFtp.CheckedChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // tbEmail
            // 
            this.tbEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEmail.Location = new System.Drawing.Point(194, 102);
            this.tbEmail.MaxLength = 512;
            this.tbEmail.Name = "tbEmail";
            this.tbEmail.Size = new System.Drawing.Size(285, 20);
            this.tbEmail.TabIndex = 18;
            this.tbEmail.TextChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // chbEmail
            // 
            this.chbEmail.AutoSize = true;
            this.chbEmail.Location = new System.Drawing.Point(18, 104);
            this.chbEmail.Name = "chbEmail";
            this.chbEmail.Size = new System.Drawing.Size(136, 17);
            this.chbEmail.TabIndex = 17;
            this.chbEmail.Text = "Send reports to email(s)";
            this.chbEmail.UseVisualStyleBackColor = true;
            this.chbEmail.CheckedChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // chbHTML
            // 
            this.chbHTML.AutoSize = true;
            this.chbHTML.Location = new System.Drawing.Point(320, 140);
            this.chbHTML.Name = "chbHTML";
            this.chbHTML.Size = new System.Drawing.Size(56, 17);
            this.chbHTML.TabIndex = 22;
            this.chbHTML.Text = "HTML";
            this.chbHTML.UseVisualStyleBackColor = true;
            this.chbHTML.Visible = false;
            this.chbHTML.CheckedChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // chbCSV
            // 
            this.chbCSV.AutoSize = true;
            this.chbCSV.Location = new System.Drawing.Point(93, 163);
            this.chbCSV.Name = "chbCSV";
            this.chbCSV.Size = new System.Drawing.Size(47, 17);
            this.chbCSV.TabIndex = 23;
            this.chbCSV.Text = "CSV";
            this.chbCSV.UseVisualStyleBackColor = true;
            this.chbCSV.CheckedChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // chbCSVDataOnly
            // 
            this.chbCSVDataOnly.AutoSize = true;
            this.chbCSVDataOnly.Location = new System.Drawing.Point(146, 163);
            this.chbCSVDataOnly.Name = "chbCSVDataOnly";
            this.chbCSVDataOnly.Size = new System.Drawing.Size(97, 17);
            this.chbCSVDataOnly.TabIndex = 24;
            this.chbCSVDataOnly.Text = "CSV Data Only";
            this.chbCSVDataOnly.UseVisualStyleBackColor = true;
            this.chbCSVDataOnly.CheckedChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // chbXML
            // 
            this.chbXML.AutoSize = true;
            this.chbXML.Location = new System.Drawing.Point(231, 140);
            this.chbXML.Name = "chbXML";
            this.chbXML.Size = new System.Drawing.Size(83, 17);
            this.chbXML.TabIndex = 21;
            this.chbXML.Text = "Excel (XML)";
            this.chbXML.UseVisualStyleBackColor = true;
            this.chbXML.CheckedChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // chbExcel2007
            // 
            this.chbExcel2007.AutoSize = true;
            this.chbExcel2007.Location = new System.Drawing.Point(146, 140);
            this.chbExcel2007.Name = "chbExcel2007";
            this.chbExcel2007.Size = new System.Drawing.Size(79, 17);
            this.chbExcel2007.TabIndex = 20;
            this.chbExcel2007.Text = "Excel 2007";
            this.chbExcel2007.UseVisualStyleBackColor = true;
            this.chbExcel2007.CheckedChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // chbPDF
            // 
            this.chbPDF.AutoSize = true;
            this.chbPDF.Checked = true;
            this.chbPDF.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbPDF.Location = new System.Drawing.Point(93, 140);
            this.chbPDF.Name = "chbPDF";
            this.chbPDF.Size = new System.Drawing.Size(47, 17);
            this.chbPDF.TabIndex = 19;
            this.chbPDF.Text = "PDF";
            this.chbPDF.UseVisualStyleBackColor = true;
            this.chbPDF.CheckedChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(16, 141);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 13);
            this.label4.TabIndex = 15;
            this.label4.Text = "Report format";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(454, 24);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(26, 22);
            this.btnBrowse.TabIndex = 12;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // tbLocalFolder
            // 
            this.tbLocalFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLocalFolder.Location = new System.Drawing.Point(194, 25);
            this.tbLocalFolder.Name = "tbLocalFolder";
            this.tbLocalFolder.Size = new System.Drawing.Size(257, 20);
            this.tbLocalFolder.TabIndex = 11;
            this.tbLocalFolder.TextChanged += new System.EventHandler(this.SomethingChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 44);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "MX Connection";
            // 
            // cbConnections
            // 
            this.cbConnections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConnections.FormattingEnabled = true;
            this.cbConnections.Location = new System.Drawing.Point(105, 39);
            this.cbConnections.Name = "cbConnections";
            this.cbConnections.Size = new System.Drawing.Size(395, 21);
            this.cbConnections.TabIndex = 1;
            this.cbConnections.SelectedIndexChanged += new System.EventHandler(this.cbConnections_SelectedIndexChanged);
            // 
            // TaskEditor
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(512, 606);
            this.Controls.Add(this.cbConnections);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.gbOutput);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TaskEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Task Editor";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TaskEditor_FormClosed);
            this.Load += new System.EventHandler(this.TaskEditor_Load);
            this.pnlBottom.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.pnlTriggerTime.ResumeLayout(false);
            this.pnlTriggerTime.PerformLayout();
            this.pnlTriggerDate.ResumeLayout(false);
            this.pnlTriggerPeriodicity.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.gbOutput.ResumeLayout(false);
            this.gbOutput.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel pnlTriggerPeriodicity;
        private System.Windows.Forms.ComboBox cbTriggerPeriodicity;
        private System.Windows.Forms.Panel pnlTriggerTime;
        private System.Windows.Forms.DateTimePicker dtmTriggerTime;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel pnlTriggerDate;
        private System.Windows.Forms.ComboBox cbTriggerDay;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ListView lvReports;
        private System.Windows.Forms.ColumnHeader chReportName;
        private System.Windows.Forms.ColumnHeader chReportStatus;
        private System.Windows.Forms.Button btnAddReport;
        private System.Windows.Forms.Button btnSetConditions;
        private System.Windows.Forms.Button btnRemoveReport;
        private System.Windows.Forms.GroupBox gbOutput;
        private System.Windows.Forms.TextBox tbLocalFolder;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chbPDF;
        private System.Windows.Forms.CheckBox chbXML;
        private System.Windows.Forms.CheckBox chbExcel2007;
        private System.Windows.Forms.CheckBox chbCSV;
        private System.Windows.Forms.CheckBox chbCSVDataOnly;
        private System.Windows.Forms.CheckBox chbHTML;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cbConnections;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cbDateFilter;
        private System.Windows.Forms.CheckBox chbEmail;
        private System.Windows.Forms.CheckBox chbLocalFolder;
        private System.Windows.Forms.ComboBox cbFtp;
        private System.Windows.Forms.CheckBox chbFtp;
        private System.Windows.Forms.TextBox tbEmail;
        private System.Windows.Forms.ComboBox cbNetworkFolder;
        private System.Windows.Forms.CheckBox chbNetworkFolder;
    }

}
