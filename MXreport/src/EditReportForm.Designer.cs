namespace MXreport
{
    partial class EditReportForm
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
			this.components = new System.ComponentModel.Container();
			FastReport.Design.DesignerSettings designerSettings1 = new FastReport.Design.DesignerSettings();
			FastReport.Design.DesignerRestrictions designerRestrictions1 = new FastReport.Design.DesignerRestrictions();
			FastReport.Export.Email.EmailSettings emailSettings1 = new FastReport.Export.Email.EmailSettings();
			FastReport.PreviewSettings previewSettings1 = new FastReport.PreviewSettings();
			FastReport.ReportSettings reportSettings1 = new FastReport.ReportSettings();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditReportForm));
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.splitContainer3 = new System.Windows.Forms.SplitContainer();
			this.panel3 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.panel5 = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.panel6 = new System.Windows.Forms.Panel();
			this.button3 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.panel4 = new System.Windows.Forms.Panel();
			this.button5 = new System.Windows.Forms.Button();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.pmConditions = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
			this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.pmiCreateGroup = new System.Windows.Forms.ToolStripMenuItem();
			this.pmiCombineIntoGroup = new System.Windows.Forms.ToolStripMenuItem();
			this.pmiCreateSubgroup = new System.Windows.Forms.ToolStripMenuItem();
			this.pmDataView = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmiExpanded = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCollapsed = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
			this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyAsHtmlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.toolbar = new System.Windows.Forms.ToolStrip();
			this.tsbSaveTemplate = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.scheduleReportButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.addNewTask = new System.Windows.Forms.ToolStripMenuItem();
			this.addToExistingTask = new System.Windows.Forms.ToolStripMenuItem();
			this.removeFromTaskSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.removeFromTask = new System.Windows.Forms.ToolStripMenuItem();
			this.mainMenu = new System.Windows.Forms.MenuStrip();
			this.templateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRefreshPreview = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiGenerateReport = new System.Windows.Forms.ToolStripMenuItem();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiSaveTemplate = new System.Windows.Forms.ToolStripMenuItem();
			this.saveTemplateAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.splitContainer4 = new System.Windows.Forms.SplitContainer();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.panel10 = new System.Windows.Forms.Panel();
			this.button8 = new System.Windows.Forms.Button();
			this.button9 = new System.Windows.Forms.Button();
			this.button12 = new System.Windows.Forms.Button();
			this.button13 = new System.Windows.Forms.Button();
			this.button16 = new System.Windows.Forms.Button();
			this.button17 = new System.Windows.Forms.Button();
			this.config = new FastReport.EnvironmentSettings();
			this.button14 = new System.Windows.Forms.Button();
			this.button15 = new System.Windows.Forms.Button();
			this.actRunReport = new Cyronex.UI.Actions.Action();
			this.actRefresh = new Cyronex.UI.Actions.Action();
			this.actSave = new Cyronex.UI.Actions.Action();
			this.button6 = new System.Windows.Forms.Button();
			this.button10 = new System.Windows.Forms.Button();
			this.actRemoveClause = new Cyronex.UI.Actions.Action();
			this.actCreateGroup = new Cyronex.UI.Actions.Action();
			this.actBreakGroup = new Cyronex.UI.Actions.Action();
			this.actCreateSubgroup = new Cyronex.UI.Actions.Action();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.checkBox5 = new System.Windows.Forms.CheckBox();
			this.imgReportView = new System.Windows.Forms.ImageList(this.components);
			this.spltClient = new System.Windows.Forms.SplitContainer();
			this.tcReportProperties = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tvElements = new System.Windows.Forms.TreeView();
			this.pnlElementHint = new System.Windows.Forms.Panel();
			this.lblElementInfo = new System.Windows.Forms.Label();
			this.pnlElementHintCaption = new System.Windows.Forms.Panel();
			this.lblElementInfoName = new System.Windows.Forms.Label();
			this.infoPicture = new System.Windows.Forms.PictureBox();
			this.panel14 = new System.Windows.Forms.Panel();
			this.btnAddFields = new System.Windows.Forms.Button();
			this.tpReportProperties = new System.Windows.Forms.TabPage();
			this.CustomReportPropertiesContainer = new System.Windows.Forms.Panel();
			this.pnlCallReportSettings = new System.Windows.Forms.Panel();
			this.gbSessionFilter = new System.Windows.Forms.GroupBox();
			this.rbExactMatchOnly = new System.Windows.Forms.RadioButton();
			this.rbCallGroupOnwards = new System.Windows.Forms.RadioButton();
			this.rbCradleToGrave = new System.Windows.Forms.RadioButton();
			this.gbOuput = new System.Windows.Forms.GroupBox();
			this.cbChartYAxis = new System.Windows.Forms.ComboBox();
			this.lChartValues = new System.Windows.Forms.Label();
			this.cbChartType = new System.Windows.Forms.ComboBox();
			this.lChartType = new System.Windows.Forms.Label();
			this.chbDetailsCollapsed = new System.Windows.Forms.CheckBox();
			this.chbChart = new System.Windows.Forms.CheckBox();
			this.chbDetailsExpanded = new System.Windows.Forms.CheckBox();
			this.chbSummary = new System.Windows.Forms.CheckBox();
			this.panel8 = new System.Windows.Forms.Panel();
			this.chbShowEmptyLines = new System.Windows.Forms.CheckBox();
			this.chbShowTableHeadersOnEachPage = new System.Windows.Forms.CheckBox();
			this.chbShowReportName = new System.Windows.Forms.CheckBox();
			this.chbShowPrintDate = new System.Windows.Forms.CheckBox();
			this.chbShowPageNumbers = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.tbReportTitle = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.btnPageSetup = new System.Windows.Forms.Button();
			this.cbOrientation = new System.Windows.Forms.ComboBox();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.gbConditions = new System.Windows.Forms.GroupBox();
			this.lbConditions = new MXreport.Controls.ConditionEditor();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.tsbAddClause = new System.Windows.Forms.ToolStripButton();
			this.tsbEditClause = new System.Windows.Forms.ToolStripButton();
			this.tsbRemoveClause = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
			this.gbGrouping = new System.Windows.Forms.GroupBox();
			this.cbGroupBy4 = new System.Windows.Forms.ComboBox();
			this.cbGroupBy3 = new System.Windows.Forms.ComboBox();
			this.cbGroupBy1 = new System.Windows.Forms.ComboBox();
			this.cbGroupBy2 = new System.Windows.Forms.ComboBox();
			this.tvData = new MXreport.ReportDataView.ReportDataView();
			this.tcViews = new System.Windows.Forms.TabControl();
			this.tpDataView = new System.Windows.Forms.TabPage();
			this.ReportPreview = new FastReport.Preview.PreviewControl();
			this.gbSettings = new System.Windows.Forms.GroupBox();
			this.panel7 = new System.Windows.Forms.Panel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.radioButton4 = new System.Windows.Forms.RadioButton();
			this.radioButton5 = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.rbNone = new System.Windows.Forms.RadioButton();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.refreshPanel = new Cyronex.UI.Controls.RefreshPanel();
			this.loadingPanel = new Cyronex.UI.Controls.LoadingPanel();
			this.imgsDataView = new System.Windows.Forms.ImageList(this.components);
			this.Actions = new Cyronex.UI.Actions.ActionList();
			this.actPreview = new Cyronex.UI.Actions.Action();
			this.actSaveAs = new Cyronex.UI.Actions.Action();
			this.actionListConditions = new Cyronex.UI.Actions.ActionList();
			this.actNewClause = new Cyronex.UI.Actions.Action();
			this.actEditClause = new Cyronex.UI.Actions.Action();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
			this.splitContainer3.Panel1.SuspendLayout();
			this.splitContainer3.Panel2.SuspendLayout();
			this.splitContainer3.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel4.SuspendLayout();
			this.pmConditions.SuspendLayout();
			this.pmDataView.SuspendLayout();
			this.toolbar.SuspendLayout();
			this.mainMenu.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).BeginInit();
			this.splitContainer4.Panel1.SuspendLayout();
			this.splitContainer4.Panel2.SuspendLayout();
			this.splitContainer4.SuspendLayout();
			this.panel10.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spltClient)).BeginInit();
			this.spltClient.Panel1.SuspendLayout();
			this.spltClient.Panel2.SuspendLayout();
			this.spltClient.SuspendLayout();
			this.tcReportProperties.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.pnlElementHint.SuspendLayout();
			this.pnlElementHintCaption.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.infoPicture)).BeginInit();
			this.panel14.SuspendLayout();
			this.tpReportProperties.SuspendLayout();
			this.pnlCallReportSettings.SuspendLayout();
			this.gbSessionFilter.SuspendLayout();
			this.gbOuput.SuspendLayout();
			this.panel8.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.gbConditions.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.gbGrouping.SuspendLayout();
			this.tcViews.SuspendLayout();
			this.tpDataView.SuspendLayout();
			this.gbSettings.SuspendLayout();
			this.panel7.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Actions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.actionListConditions)).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.panel1);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.splitContainer3);
			this.splitContainer2.Size = new System.Drawing.Size(717, 309);
			this.splitContainer2.SplitterDistance = 214;
			this.splitContainer2.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(214, 17);
			this.panel1.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(214, 17);
			this.label1.TabIndex = 2;
			this.label1.Text = "Available PlainColumns";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// splitContainer3
			// 
			this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer3.Location = new System.Drawing.Point(0, 0);
			this.splitContainer3.Name = "splitContainer3";
			this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer3.Panel1
			// 
			this.splitContainer3.Panel1.Controls.Add(this.panel3);
			this.splitContainer3.Panel1.Controls.Add(this.panel2);
			// 
			// splitContainer3.Panel2
			// 
			this.splitContainer3.Panel2.Controls.Add(this.panel5);
			this.splitContainer3.Panel2.Controls.Add(this.panel6);
			this.splitContainer3.Size = new System.Drawing.Size(499, 309);
			this.splitContainer3.SplitterDistance = 159;
			this.splitContainer3.TabIndex = 2;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.label2);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(33, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(466, 17);
			this.panel3.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label2.Location = new System.Drawing.Point(0, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(466, 17);
			this.label2.TabIndex = 2;
			this.label2.Text = "PlainColumns shown in Report";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.button2);
			this.panel2.Controls.Add(this.button1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(33, 159);
			this.panel2.TabIndex = 1;
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(3, 71);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(27, 23);
			this.button2.TabIndex = 1;
			this.button2.Text = "&<<";
			this.button2.UseVisualStyleBackColor = true;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(3, 43);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(27, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "&>>";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.label3);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(33, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(466, 17);
			this.panel5.TabIndex = 6;
			// 
			// label3
			// 
			this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label3.Location = new System.Drawing.Point(0, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(466, 17);
			this.label3.TabIndex = 2;
			this.label3.Text = "Condition";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.button3);
			this.panel6.Controls.Add(this.button4);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel6.Location = new System.Drawing.Point(0, 0);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(33, 146);
			this.panel6.TabIndex = 5;
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(3, 71);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(27, 23);
			this.button3.TabIndex = 1;
			this.button3.Text = "&<<";
			this.button3.UseVisualStyleBackColor = true;
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(3, 43);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(27, 23);
			this.button4.TabIndex = 0;
			this.button4.Text = "&>>";
			this.button4.UseVisualStyleBackColor = true;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.button5);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(0, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(717, 27);
			this.panel4.TabIndex = 4;
			// 
			// button5
			// 
			this.button5.Location = new System.Drawing.Point(637, 3);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(75, 14);
			this.button5.TabIndex = 0;
			this.button5.Text = "button5";
			this.button5.UseVisualStyleBackColor = true;
			// 
			// comboBox1
			// 
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Location = new System.Drawing.Point(127, 3);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(450, 21);
			this.comboBox1.TabIndex = 4;
			// 
			// label4
			// 
			this.label4.Dock = System.Windows.Forms.DockStyle.Left;
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label4.Location = new System.Drawing.Point(0, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(121, 27);
			this.label4.TabIndex = 3;
			this.label4.Text = "Report Report";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pmConditions
			// 
			this.pmConditions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripMenuItem3,
			this.editToolStripMenuItem,
			this.toolStripMenuItem4,
			this.toolStripMenuItem1,
			this.pmiCreateGroup,
			this.pmiCombineIntoGroup,
			this.pmiCreateSubgroup});
			this.pmConditions.Name = "pmConditions";
			this.pmConditions.Size = new System.Drawing.Size(169, 142);
			// 
			// toolStripMenuItem3
			// 
			this.actionListConditions.SetAction(this.toolStripMenuItem3, this.actNewClause);
			this.toolStripMenuItem3.Image = global::MXreport.Properties.Resources.Plus;
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(168, 22);
			this.toolStripMenuItem3.Text = "Add Clause";
			// 
			// editToolStripMenuItem
			// 
			this.actionListConditions.SetAction(this.editToolStripMenuItem, this.actEditClause);
			this.editToolStripMenuItem.Image = global::MXreport.Properties.Resources.Pencil;
			this.editToolStripMenuItem.Name = "editToolStripMenuItem";
			this.editToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
			this.editToolStripMenuItem.Text = "Edit";
			// 
			// toolStripMenuItem4
			// 
			this.actionListConditions.SetAction(this.toolStripMenuItem4, this.actRemoveClause);
			this.toolStripMenuItem4.Image = global::MXreport.Properties.Resources.Minus;
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(168, 22);
			this.toolStripMenuItem4.Text = "Remove Clause(s)";
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(165, 6);
			// 
			// pmiCreateGroup
			// 
			this.actionListConditions.SetAction(this.pmiCreateGroup, this.actCreateGroup);
			this.pmiCreateGroup.Image = global::MXreport.Properties.Resources.ConditionsGroup;
			this.pmiCreateGroup.Name = "pmiCreateGroup";
			this.pmiCreateGroup.Size = new System.Drawing.Size(168, 22);
			this.pmiCreateGroup.Text = "Create group";
			// 
			// pmiCombineIntoGroup
			// 
			this.actionListConditions.SetAction(this.pmiCombineIntoGroup, this.actBreakGroup);
			this.pmiCombineIntoGroup.Image = global::MXreport.Properties.Resources.ConditionsBreakGroup;
			this.pmiCombineIntoGroup.Name = "pmiCombineIntoGroup";
			this.pmiCombineIntoGroup.Size = new System.Drawing.Size(168, 22);
			this.pmiCombineIntoGroup.Text = "Break group";
			// 
			// pmiCreateSubgroup
			// 
			this.actionListConditions.SetAction(this.pmiCreateSubgroup, this.actCreateSubgroup);
			this.pmiCreateSubgroup.Image = global::MXreport.Properties.Resources.ConditionsSubgroup;
			this.pmiCreateSubgroup.Name = "pmiCreateSubgroup";
			this.pmiCreateSubgroup.Size = new System.Drawing.Size(168, 22);
			this.pmiCreateSubgroup.Text = "Create subgroup";
			// 
			// pmDataView
			// 
			this.pmDataView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsmiExpanded,
			this.tsmiCollapsed,
			this.toolStripMenuItem7,
			this.copyToolStripMenuItem,
			this.copyAsHtmlToolStripMenuItem});
			this.pmDataView.Name = "pmDataView";
			this.pmDataView.Size = new System.Drawing.Size(195, 98);
			// 
			// tsmiExpanded
			// 
			this.tsmiExpanded.CheckOnClick = true;
			this.tsmiExpanded.Name = "tsmiExpanded";
			this.tsmiExpanded.Size = new System.Drawing.Size(194, 22);
			this.tsmiExpanded.Text = "Expanded";
			this.tsmiExpanded.Click += new System.EventHandler(this.tsmiExpandAll_Click);
			// 
			// tsmiCollapsed
			// 
			this.tsmiCollapsed.Checked = true;
			this.tsmiCollapsed.CheckOnClick = true;
			this.tsmiCollapsed.CheckState = System.Windows.Forms.CheckState.Checked;
			this.tsmiCollapsed.Name = "tsmiCollapsed";
			this.tsmiCollapsed.Size = new System.Drawing.Size(194, 22);
			this.tsmiCollapsed.Text = "Collapsed";
			this.tsmiCollapsed.Click += new System.EventHandler(this.tsmiExpandAll_Click);
			// 
			// toolStripMenuItem7
			// 
			this.toolStripMenuItem7.Name = "toolStripMenuItem7";
			this.toolStripMenuItem7.Size = new System.Drawing.Size(191, 6);
			// 
			// copyToolStripMenuItem
			// 
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			this.copyToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
			this.copyToolStripMenuItem.Text = "Copy as plain text";
			this.copyToolStripMenuItem.ToolTipText = "Copy selected rows as plain text format";
			this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
			// 
			// copyAsHtmlToolStripMenuItem
			// 
			this.copyAsHtmlToolStripMenuItem.Name = "copyAsHtmlToolStripMenuItem";
			this.copyAsHtmlToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control;
			this.copyAsHtmlToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
			this.copyAsHtmlToolStripMenuItem.Text = "Copy as HTML";
			this.copyAsHtmlToolStripMenuItem.ToolTipText = "Copy selected rows to clipboard in Html format";
			this.copyAsHtmlToolStripMenuItem.Click += new System.EventHandler(this.copyAsHtmlToolStripMenuItem_Click);
			// 
			// images
			// 
			this.images.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.images.ImageSize = new System.Drawing.Size(16, 16);
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// toolbar
			// 
			this.toolbar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.toolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsbSaveTemplate,
			this.toolStripSeparator2,
			this.tsbRefresh,
			this.toolStripSeparator1,
			this.toolStripButton2,
			this.toolStripButton1,
			this.scheduleReportButton});
			this.toolbar.Location = new System.Drawing.Point(0, 554);
			this.toolbar.Name = "toolbar";
			this.toolbar.Size = new System.Drawing.Size(1009, 25);
			this.toolbar.TabIndex = 7;
			this.toolbar.Text = "toolStrip1";
			this.toolbar.Visible = false;
			// 
			// tsbSaveTemplate
			// 
			this.Actions.SetAction(this.tsbSaveTemplate, this.actSave);
			this.tsbSaveTemplate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbSaveTemplate.Image = global::MXreport.Properties.Resources.Save;
			this.tsbSaveTemplate.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbSaveTemplate.MergeIndex = 11;
			this.tsbSaveTemplate.Name = "tsbSaveTemplate";
			this.tsbSaveTemplate.Size = new System.Drawing.Size(23, 22);
			this.tsbSaveTemplate.Text = "Save";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// tsbRefresh
			// 
			this.Actions.SetAction(this.tsbRefresh, this.actRefresh);
			this.tsbRefresh.Image = global::MXreport.Properties.Resources.Refresh;
			this.tsbRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRefresh.MergeIndex = 1;
			this.tsbRefresh.Name = "tsbRefresh";
			this.tsbRefresh.Size = new System.Drawing.Size(66, 22);
			this.tsbRefresh.Text = "Refresh";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButton2
			// 
			this.Actions.SetAction(this.toolStripButton2, this.actPreview);
			this.toolStripButton2.Image = global::MXreport.Properties.Resources.Preview;
			this.toolStripButton2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton2.Name = "toolStripButton2";
			this.toolStripButton2.Size = new System.Drawing.Size(68, 22);
			this.toolStripButton2.Text = "&Preview";
			// 
			// toolStripButton1
			// 
			this.Actions.SetAction(this.toolStripButton1, this.actRunReport);
			this.toolStripButton1.Image = global::MXreport.Properties.Resources.Run;
			this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton1.Name = "toolStripButton1";
			this.toolStripButton1.Size = new System.Drawing.Size(95, 22);
			this.toolStripButton1.Text = "R&un Report...";
			// 
			// scheduleReportButton
			// 
			this.scheduleReportButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.addNewTask,
			this.addToExistingTask,
			this.removeFromTaskSeparator,
			this.removeFromTask});
			this.scheduleReportButton.Image = global::MXreport.Properties.Resources.Clock;
			this.scheduleReportButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.scheduleReportButton.Name = "scheduleReportButton";
			this.scheduleReportButton.Size = new System.Drawing.Size(131, 22);
			this.scheduleReportButton.Text = "Schedule Report...";
			this.scheduleReportButton.DropDownOpening += new System.EventHandler(this.scheduleReportButton_DropDownOpening);
			// 
			// addNewTask
			// 
			this.addNewTask.Name = "addNewTask";
			this.addNewTask.Size = new System.Drawing.Size(177, 22);
			this.addNewTask.Text = "Add to new task...";
			this.addNewTask.Click += new System.EventHandler(this.addNewTaskToolStripMenuItem_Click);
			// 
			// addToExistingTask
			// 
			this.addToExistingTask.Name = "addToExistingTask";
			this.addToExistingTask.Size = new System.Drawing.Size(177, 22);
			this.addToExistingTask.Text = "Add to existing task";
			// 
			// removeFromTaskSeparator
			// 
			this.removeFromTaskSeparator.Name = "removeFromTaskSeparator";
			this.removeFromTaskSeparator.Size = new System.Drawing.Size(174, 6);
			// 
			// removeFromTask
			// 
			this.removeFromTask.Name = "removeFromTask";
			this.removeFromTask.Size = new System.Drawing.Size(177, 22);
			this.removeFromTask.Text = "Remove from task";
			// 
			// mainMenu
			// 
			this.mainMenu.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.templateToolStripMenuItem,
			this.fileToolStripMenuItem});
			this.mainMenu.Location = new System.Drawing.Point(0, 579);
			this.mainMenu.Name = "mainMenu";
			this.mainMenu.Size = new System.Drawing.Size(1009, 24);
			this.mainMenu.TabIndex = 8;
			this.mainMenu.Text = "mainMenu";
			this.mainMenu.Visible = false;
			// 
			// templateToolStripMenuItem
			// 
			this.templateToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsmiRefreshPreview,
			this.tsmiGenerateReport});
			this.templateToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.templateToolStripMenuItem.MergeIndex = 1;
			this.templateToolStripMenuItem.Name = "templateToolStripMenuItem";
			this.templateToolStripMenuItem.Size = new System.Drawing.Size(54, 20);
			this.templateToolStripMenuItem.Text = "&Report";
			// 
			// tsmiRefreshPreview
			// 
			this.Actions.SetAction(this.tsmiRefreshPreview, this.actRefresh);
			this.tsmiRefreshPreview.Image = global::MXreport.Properties.Resources.Refresh;
			this.tsmiRefreshPreview.Name = "tsmiRefreshPreview";
			this.tsmiRefreshPreview.ShortcutKeyDisplayString = "F5";
			this.tsmiRefreshPreview.ShortcutKeys = System.Windows.Forms.Keys.F5;
			this.tsmiRefreshPreview.Size = new System.Drawing.Size(183, 22);
			this.tsmiRefreshPreview.Text = "Refresh";
			// 
			// tsmiGenerateReport
			// 
			this.Actions.SetAction(this.tsmiGenerateReport, this.actRunReport);
			this.tsmiGenerateReport.Image = global::MXreport.Properties.Resources.Run;
			this.tsmiGenerateReport.ImageTransparentColor = System.Drawing.Color.Fuchsia;
			this.tsmiGenerateReport.Name = "tsmiGenerateReport";
			this.tsmiGenerateReport.ShortcutKeys = System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Control;
			this.tsmiGenerateReport.Size = new System.Drawing.Size(183, 22);
			this.tsmiGenerateReport.Text = "R&un Report...";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsmiSaveTemplate,
			this.saveTemplateAsToolStripMenuItem});
			this.fileToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
			this.fileToolStripMenuItem.MergeIndex = 0;
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// tsmiSaveTemplate
			// 
			this.Actions.SetAction(this.tsmiSaveTemplate, this.actSave);
			this.tsmiSaveTemplate.Image = global::MXreport.Properties.Resources.Save;
			this.tsmiSaveTemplate.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.tsmiSaveTemplate.MergeIndex = 0;
			this.tsmiSaveTemplate.Name = "tsmiSaveTemplate";
			this.tsmiSaveTemplate.ShortcutKeys = System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control;
			this.tsmiSaveTemplate.Size = new System.Drawing.Size(173, 22);
			this.tsmiSaveTemplate.Text = "Save";
			// 
			// saveTemplateAsToolStripMenuItem
			// 
			this.Actions.SetAction(this.saveTemplateAsToolStripMenuItem, this.actSaveAs);
			this.saveTemplateAsToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.saveTemplateAsToolStripMenuItem.MergeIndex = 1;
			this.saveTemplateAsToolStripMenuItem.Name = "saveTemplateAsToolStripMenuItem";
			this.saveTemplateAsToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
			this.saveTemplateAsToolStripMenuItem.Text = "Save Template as...";
			// 
			// splitContainer4
			// 
			this.splitContainer4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer4.Location = new System.Drawing.Point(36, 3);
			this.splitContainer4.Name = "splitContainer4";
			// 
			// splitContainer4.Panel1
			// 
			this.splitContainer4.Panel1.Controls.Add(this.listView1);
			// 
			// splitContainer4.Panel2
			// 
			this.splitContainer4.Panel2.Controls.Add(this.propertyGrid1);
			this.splitContainer4.Size = new System.Drawing.Size(552, 194);
			this.splitContainer4.SplitterDistance = 335;
			this.splitContainer4.TabIndex = 11;
			// 
			// listView1
			// 
			this.listView1.AllowDrop = true;
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1,
			this.columnHeader2});
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(0, 0);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(335, 194);
			this.listView1.TabIndex = 12;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Display Name";
			this.columnHeader1.Width = 200;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Attributes";
			this.columnHeader2.Width = 220;
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.CommandsVisibleIfAvailable = false;
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(213, 194);
			this.propertyGrid1.TabIndex = 0;
			this.propertyGrid1.ToolbarVisible = false;
			// 
			// panel10
			// 
			this.panel10.Controls.Add(this.button8);
			this.panel10.Controls.Add(this.button9);
			this.panel10.Controls.Add(this.button12);
			this.panel10.Controls.Add(this.button13);
			this.panel10.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel10.Location = new System.Drawing.Point(3, 3);
			this.panel10.Name = "panel10";
			this.panel10.Size = new System.Drawing.Size(33, 194);
			this.panel10.TabIndex = 8;
			// 
			// button8
			// 
			this.button8.ImageList = this.images;
			this.button8.Location = new System.Drawing.Point(3, 146);
			this.button8.Name = "button8";
			this.button8.Size = new System.Drawing.Size(27, 24);
			this.button8.TabIndex = 3;
			this.button8.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.button8.UseVisualStyleBackColor = true;
			// 
			// button9
			// 
			this.button9.ImageList = this.images;
			this.button9.Location = new System.Drawing.Point(3, 117);
			this.button9.Name = "button9";
			this.button9.Size = new System.Drawing.Size(28, 24);
			this.button9.TabIndex = 2;
			this.button9.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.button9.UseVisualStyleBackColor = true;
			// 
			// button12
			// 
			this.button12.Location = new System.Drawing.Point(3, 71);
			this.button12.Name = "button12";
			this.button12.Size = new System.Drawing.Size(27, 23);
			this.button12.TabIndex = 1;
			this.button12.Text = "&<<";
			this.button12.UseVisualStyleBackColor = true;
			// 
			// button13
			// 
			this.button13.Location = new System.Drawing.Point(3, 43);
			this.button13.Name = "button13";
			this.button13.Size = new System.Drawing.Size(27, 23);
			this.button13.TabIndex = 0;
			this.button13.Text = "&>>";
			this.button13.UseVisualStyleBackColor = true;
			// 
			// button16
			// 
			this.button16.Location = new System.Drawing.Point(3, 71);
			this.button16.Name = "button16";
			this.button16.Size = new System.Drawing.Size(27, 23);
			this.button16.TabIndex = 1;
			this.button16.Text = "&<<";
			this.button16.UseVisualStyleBackColor = true;
			// 
			// button17
			// 
			this.button17.Location = new System.Drawing.Point(3, 43);
			this.button17.Name = "button17";
			this.button17.Size = new System.Drawing.Size(27, 23);
			this.button17.TabIndex = 0;
			this.button17.Text = "&>>";
			this.button17.UseVisualStyleBackColor = true;
			// 
			// config
			// 
			designerSettings1.ApplicationConnection = null;
			designerSettings1.DefaultFont = new System.Drawing.Font("Arial", 10F);
			designerSettings1.Icon = ((System.Drawing.Icon)(resources.GetObject("designerSettings1.Icon")));
			designerSettings1.Restrictions = designerRestrictions1;
			designerSettings1.Text = "";
			this.config.DesignerSettings = designerSettings1;
			emailSettings1.Address = "";
			emailSettings1.Host = "";
			emailSettings1.MessageTemplate = "";
			emailSettings1.Name = "";
			emailSettings1.Password = "";
			emailSettings1.UserName = "";
			this.config.EmailSettings = emailSettings1;
			previewSettings1.Buttons = ((FastReport.PreviewButtons)((((FastReport.PreviewButtons.Find | FastReport.PreviewButtons.Zoom) 
			| FastReport.PreviewButtons.PageSetup) 
			| FastReport.PreviewButtons.Navigator)));
			previewSettings1.Icon = ((System.Drawing.Icon)(resources.GetObject("previewSettings1.Icon")));
			previewSettings1.Text = "";
			this.config.PreviewSettings = previewSettings1;
			reportSettings1.ShowPerformance = true;
			this.config.ReportSettings = reportSettings1;
			this.config.UIStyle = FastReport.Utils.UIStyle.Office2007Black;
			// 
			// button14
			// 
			this.button14.ImageList = this.images;
			this.button14.Location = new System.Drawing.Point(3, 146);
			this.button14.Name = "button14";
			this.button14.Size = new System.Drawing.Size(27, 24);
			this.button14.TabIndex = 3;
			this.button14.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.button14.UseVisualStyleBackColor = true;
			// 
			// button15
			// 
			this.button15.ImageList = this.images;
			this.button15.Location = new System.Drawing.Point(3, 117);
			this.button15.Name = "button15";
			this.button15.Size = new System.Drawing.Size(28, 24);
			this.button15.TabIndex = 2;
			this.button15.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.button15.UseVisualStyleBackColor = true;
			// 
			// actRunReport
			// 
			this.actRunReport.Image = global::MXreport.Properties.Resources.Run;
			this.actRunReport.ShortcutKeys = System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Control;
			this.actRunReport.Text = "R&un Report...";
			this.actRunReport.ToolTipText = "Run Report...";
			this.actRunReport.Execute += new System.EventHandler(this.actRunReport_Execute);
			// 
			// actRefresh
			// 
			this.actRefresh.Image = global::MXreport.Properties.Resources.Refresh;
			this.actRefresh.ShortcutKeys = System.Windows.Forms.Keys.F5;
			this.actRefresh.Text = "Refresh";
			this.actRefresh.Execute += new System.EventHandler(this.actRefresh_Execute);
			// 
			// actSave
			// 
			this.actSave.Image = global::MXreport.Properties.Resources.Save;
			this.actSave.ShortcutKeys = System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control;
			this.actSave.Text = "Save";
			this.actSave.ToolTipText = "Save Template";
			this.actSave.Execute += new System.EventHandler(this.actSave_Execute);
			// 
			// button6
			// 
			this.Actions.SetAction(this.button6, this.actRunReport);
			this.button6.Image = global::MXreport.Properties.Resources.Run;
			this.button6.Location = new System.Drawing.Point(412, 3);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(102, 24);
			this.button6.TabIndex = 5;
			this.button6.Text = "R&un Report...";
			this.button6.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.button6.UseVisualStyleBackColor = true;
			// 
			// button10
			// 
			this.Actions.SetAction(this.button10, this.actRefresh);
			this.button10.Image = global::MXreport.Properties.Resources.Refresh;
			this.button10.Location = new System.Drawing.Point(331, 3);
			this.button10.Name = "button10";
			this.button10.Size = new System.Drawing.Size(75, 24);
			this.button10.TabIndex = 4;
			this.button10.Text = "Refresh";
			this.button10.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.button10.UseVisualStyleBackColor = true;
			// 
			// actRemoveClause
			// 
			this.actRemoveClause.Image = global::MXreport.Properties.Resources.Minus;
			this.actRemoveClause.Text = "Remove Clause(s)";
			this.actRemoveClause.ToolTipText = "Remove  selected clause(s)";
			this.actRemoveClause.Execute += new System.EventHandler(this.actRemoveClause_Execute);
			// 
			// actCreateGroup
			// 
			this.actCreateGroup.Image = global::MXreport.Properties.Resources.ConditionsGroup;
			this.actCreateGroup.Text = "Create group";
			this.actCreateGroup.ToolTipText = "Combine selected clause(s) into a group";
			this.actCreateGroup.Execute += new System.EventHandler(this.actGroup_Execute);
			// 
			// actBreakGroup
			// 
			this.actBreakGroup.Image = global::MXreport.Properties.Resources.ConditionsBreakGroup;
			this.actBreakGroup.Text = "Break group";
			this.actBreakGroup.ToolTipText = "Break group (split to single groups)";
			this.actBreakGroup.Execute += new System.EventHandler(this.actBreakGroup_Execute);
			// 
			// actCreateSubgroup
			// 
			this.actCreateSubgroup.Image = global::MXreport.Properties.Resources.ConditionsSubgroup;
			this.actCreateSubgroup.Text = "Create subgroup";
			this.actCreateSubgroup.Execute += new System.EventHandler(this.actCreateSubgroup_Execute);
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.Location = new System.Drawing.Point(251, 6);
			this.numericUpDown1.Maximum = new decimal(new int[] {
			1000000,
			0,
			0,
			0});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(74, 20);
			this.numericUpDown1.TabIndex = 3;
			this.numericUpDown1.Value = new decimal(new int[] {
			100,
			0,
			0,
			0});
			// 
			// checkBox4
			// 
			this.checkBox4.AutoSize = true;
			this.checkBox4.Checked = true;
			this.checkBox4.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox4.Location = new System.Drawing.Point(148, 7);
			this.checkBox4.Name = "checkBox4";
			this.checkBox4.Size = new System.Drawing.Size(97, 17);
			this.checkBox4.TabIndex = 2;
			this.checkBox4.Text = "Limit row count";
			this.checkBox4.UseVisualStyleBackColor = true;
			// 
			// checkBox5
			// 
			this.checkBox5.AutoSize = true;
			this.checkBox5.Checked = true;
			this.checkBox5.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox5.Location = new System.Drawing.Point(7, 7);
			this.checkBox5.Name = "checkBox5";
			this.checkBox5.Size = new System.Drawing.Size(112, 17);
			this.checkBox5.TabIndex = 1;
			this.checkBox5.Text = "Auto Refresh data";
			this.checkBox5.UseVisualStyleBackColor = true;
			// 
			// imgReportView
			// 
			this.imgReportView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgReportView.ImageStream")));
			this.imgReportView.TransparentColor = System.Drawing.Color.Transparent;
			this.imgReportView.Images.SetKeyName(0, "Report-2.png");
			this.imgReportView.Images.SetKeyName(1, "sum.png");
			this.imgReportView.Images.SetKeyName(2, "Chart-Pie.png");
			// 
			// spltClient
			// 
			this.spltClient.Dock = System.Windows.Forms.DockStyle.Fill;
			this.spltClient.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.spltClient.Location = new System.Drawing.Point(0, 0);
			this.spltClient.Name = "spltClient";
			// 
			// spltClient.Panel1
			// 
			this.spltClient.Panel1.Controls.Add(this.tcReportProperties);
			this.spltClient.Panel1.Padding = new System.Windows.Forms.Padding(8, 8, 2, 0);
			this.spltClient.Panel1MinSize = 0;
			// 
			// spltClient.Panel2
			// 
			this.spltClient.Panel2.Controls.Add(this.splitContainer1);
			this.spltClient.Panel2.Padding = new System.Windows.Forms.Padding(2, 0, 8, 4);
			this.spltClient.Panel2MinSize = 0;
			this.spltClient.Size = new System.Drawing.Size(1009, 603);
			this.spltClient.SplitterDistance = 246;
			this.spltClient.TabIndex = 5;
			// 
			// tcReportProperties
			// 
			this.tcReportProperties.Controls.Add(this.tabPage1);
			this.tcReportProperties.Controls.Add(this.tpReportProperties);
			this.tcReportProperties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcReportProperties.Location = new System.Drawing.Point(8, 8);
			this.tcReportProperties.Name = "tcReportProperties";
			this.tcReportProperties.SelectedIndex = 0;
			this.tcReportProperties.Size = new System.Drawing.Size(236, 595);
			this.tcReportProperties.TabIndex = 12;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.tvElements);
			this.tabPage1.Controls.Add(this.pnlElementHint);
			this.tabPage1.Controls.Add(this.panel14);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(228, 569);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Available Fields";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// tvElements
			// 
			this.tvElements.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tvElements.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvElements.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this.tvElements.FullRowSelect = true;
			this.tvElements.HideSelection = false;
			this.tvElements.Location = new System.Drawing.Point(3, 3);
			this.tvElements.Name = "tvElements";
			this.tvElements.ShowPlusMinus = false;
			this.tvElements.Size = new System.Drawing.Size(222, 459);
			this.tvElements.TabIndex = 3;
			this.tvElements.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvElements_BeforeCollapse);
			this.tvElements.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.tvElements_DrawNode);
			this.tvElements.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvElements_AfterSelect);
			this.tvElements.DoubleClick += new System.EventHandler(this.tvElements_DoubleClick);
			this.tvElements.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvElements_MouseDown);
			this.tvElements.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tvElements_MouseMove);
			// 
			// pnlElementHint
			// 
			this.pnlElementHint.BackColor = System.Drawing.SystemColors.Info;
			this.pnlElementHint.Controls.Add(this.lblElementInfo);
			this.pnlElementHint.Controls.Add(this.pnlElementHintCaption);
			this.pnlElementHint.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlElementHint.Location = new System.Drawing.Point(3, 462);
			this.pnlElementHint.Name = "pnlElementHint";
			this.pnlElementHint.Size = new System.Drawing.Size(222, 69);
			this.pnlElementHint.TabIndex = 4;
			this.pnlElementHint.Visible = false;
			// 
			// lblElementInfo
			// 
			this.lblElementInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblElementInfo.ForeColor = System.Drawing.Color.DimGray;
			this.lblElementInfo.Location = new System.Drawing.Point(0, 23);
			this.lblElementInfo.Name = "lblElementInfo";
			this.lblElementInfo.Size = new System.Drawing.Size(222, 46);
			this.lblElementInfo.TabIndex = 1;
			this.lblElementInfo.Text = "Some information goes here. .. and more and more I want to get a three line jewrf" +
    "iojrf refrf";
			this.lblElementInfo.UseCompatibleTextRendering = true;
			// 
			// pnlElementHintCaption
			// 
			this.pnlElementHintCaption.Controls.Add(this.lblElementInfoName);
			this.pnlElementHintCaption.Controls.Add(this.infoPicture);
			this.pnlElementHintCaption.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlElementHintCaption.Location = new System.Drawing.Point(0, 0);
			this.pnlElementHintCaption.Name = "pnlElementHintCaption";
			this.pnlElementHintCaption.Size = new System.Drawing.Size(222, 23);
			this.pnlElementHintCaption.TabIndex = 0;
			// 
			// lblElementInfoName
			// 
			this.lblElementInfoName.AutoSize = true;
			this.lblElementInfoName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblElementInfoName.ForeColor = System.Drawing.Color.SteelBlue;
			this.lblElementInfoName.Location = new System.Drawing.Point(29, 4);
			this.lblElementInfoName.Name = "lblElementInfoName";
			this.lblElementInfoName.Size = new System.Drawing.Size(88, 13);
			this.lblElementInfoName.TabIndex = 1;
			this.lblElementInfoName.Text = "Element Name";
			// 
			// infoPicture
			// 
			this.infoPicture.Image = global::MXreport.Properties.Resources.Information;
			this.infoPicture.InitialImage = global::MXreport.Properties.Resources.Information;
			this.infoPicture.Location = new System.Drawing.Point(2, 2);
			this.infoPicture.Name = "infoPicture";
			this.infoPicture.Size = new System.Drawing.Size(20, 20);
			this.infoPicture.TabIndex = 0;
			this.infoPicture.TabStop = false;
			// 
			// panel14
			// 
			this.panel14.Controls.Add(this.btnAddFields);
			this.panel14.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel14.Location = new System.Drawing.Point(3, 531);
			this.panel14.Name = "panel14";
			this.panel14.Size = new System.Drawing.Size(222, 35);
			this.panel14.TabIndex = 0;
			// 
			// btnAddFields
			// 
			this.btnAddFields.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddFields.Location = new System.Drawing.Point(109, 6);
			this.btnAddFields.Name = "btnAddFields";
			this.btnAddFields.Size = new System.Drawing.Size(110, 23);
			this.btnAddFields.TabIndex = 0;
			this.btnAddFields.Text = "Add Field    ->";
			this.btnAddFields.UseVisualStyleBackColor = true;
			this.btnAddFields.Click += new System.EventHandler(this.btnAddFields_Click);
			// 
			// tpReportProperties
			// 
			this.tpReportProperties.Controls.Add(this.CustomReportPropertiesContainer);
			this.tpReportProperties.Controls.Add(this.pnlCallReportSettings);
			this.tpReportProperties.Controls.Add(this.panel8);
			this.tpReportProperties.Location = new System.Drawing.Point(4, 22);
			this.tpReportProperties.Name = "tpReportProperties";
			this.tpReportProperties.Padding = new System.Windows.Forms.Padding(3);
			this.tpReportProperties.Size = new System.Drawing.Size(228, 569);
			this.tpReportProperties.TabIndex = 1;
			this.tpReportProperties.Text = "Report Properties";
			this.tpReportProperties.UseVisualStyleBackColor = true;
			// 
			// CustomReportPropertiesContainer
			// 
			this.CustomReportPropertiesContainer.BackColor = System.Drawing.Color.Transparent;
			this.CustomReportPropertiesContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CustomReportPropertiesContainer.Location = new System.Drawing.Point(3, 528);
			this.CustomReportPropertiesContainer.Name = "CustomReportPropertiesContainer";
			this.CustomReportPropertiesContainer.Size = new System.Drawing.Size(222, 38);
			this.CustomReportPropertiesContainer.TabIndex = 11;
			// 
			// pnlCallReportSettings
			// 
			this.pnlCallReportSettings.Controls.Add(this.gbSessionFilter);
			this.pnlCallReportSettings.Controls.Add(this.gbOuput);
			this.pnlCallReportSettings.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCallReportSettings.Location = new System.Drawing.Point(3, 243);
			this.pnlCallReportSettings.Name = "pnlCallReportSettings";
			this.pnlCallReportSettings.Size = new System.Drawing.Size(222, 285);
			this.pnlCallReportSettings.TabIndex = 10;
			// 
			// gbSessionFilter
			// 
			this.gbSessionFilter.Controls.Add(this.rbExactMatchOnly);
			this.gbSessionFilter.Controls.Add(this.rbCallGroupOnwards);
			this.gbSessionFilter.Controls.Add(this.rbCradleToGrave);
			this.gbSessionFilter.Location = new System.Drawing.Point(6, 181);
			this.gbSessionFilter.Name = "gbSessionFilter";
			this.gbSessionFilter.Size = new System.Drawing.Size(205, 100);
			this.gbSessionFilter.TabIndex = 8;
			this.gbSessionFilter.TabStop = false;
			this.gbSessionFilter.Text = "Call sessions to show";
			// 
			// rbExactMatchOnly
			// 
			this.rbExactMatchOnly.AutoSize = true;
			this.rbExactMatchOnly.Location = new System.Drawing.Point(15, 70);
			this.rbExactMatchOnly.Name = "rbExactMatchOnly";
			this.rbExactMatchOnly.Size = new System.Drawing.Size(106, 17);
			this.rbExactMatchOnly.TabIndex = 2;
			this.rbExactMatchOnly.TabStop = true;
			this.rbExactMatchOnly.Text = "Exact match only";
			this.rbExactMatchOnly.UseVisualStyleBackColor = true;
			this.rbExactMatchOnly.CheckedChanged += new System.EventHandler(this.chbCallSessionFilterChanged);
			// 
			// rbCallGroupOnwards
			// 
			this.rbCallGroupOnwards.AutoSize = true;
			this.rbCallGroupOnwards.Location = new System.Drawing.Point(15, 47);
			this.rbCallGroupOnwards.Name = "rbCallGroupOnwards";
			this.rbCallGroupOnwards.Size = new System.Drawing.Size(115, 17);
			this.rbCallGroupOnwards.TabIndex = 1;
			this.rbCallGroupOnwards.TabStop = true;
			this.rbCallGroupOnwards.Text = "Call group onwards";
			this.rbCallGroupOnwards.UseVisualStyleBackColor = true;
			this.rbCallGroupOnwards.CheckedChanged += new System.EventHandler(this.chbCallSessionFilterChanged);
			// 
			// rbCradleToGrave
			// 
			this.rbCradleToGrave.AutoSize = true;
			this.rbCradleToGrave.Location = new System.Drawing.Point(15, 24);
			this.rbCradleToGrave.Name = "rbCradleToGrave";
			this.rbCradleToGrave.Size = new System.Drawing.Size(97, 17);
			this.rbCradleToGrave.TabIndex = 0;
			this.rbCradleToGrave.TabStop = true;
			this.rbCradleToGrave.Text = "Cradle to grave";
			this.rbCradleToGrave.UseVisualStyleBackColor = true;
			this.rbCradleToGrave.CheckedChanged += new System.EventHandler(this.chbCallSessionFilterChanged);
			// 
			// gbOuput
			// 
			this.gbOuput.Controls.Add(this.cbChartYAxis);
			this.gbOuput.Controls.Add(this.lChartValues);
			this.gbOuput.Controls.Add(this.cbChartType);
			this.gbOuput.Controls.Add(this.lChartType);
			this.gbOuput.Controls.Add(this.chbDetailsCollapsed);
			this.gbOuput.Controls.Add(this.chbChart);
			this.gbOuput.Controls.Add(this.chbDetailsExpanded);
			this.gbOuput.Controls.Add(this.chbSummary);
			this.gbOuput.Location = new System.Drawing.Point(6, 7);
			this.gbOuput.Name = "gbOuput";
			this.gbOuput.Size = new System.Drawing.Size(206, 168);
			this.gbOuput.TabIndex = 7;
			this.gbOuput.TabStop = false;
			this.gbOuput.Text = "Report Output";
			// 
			// cbChartYAxis
			// 
			this.cbChartYAxis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.cbChartYAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbChartYAxis.FormattingEnabled = true;
			this.cbChartYAxis.Location = new System.Drawing.Point(68, 138);
			this.cbChartYAxis.Name = "cbChartYAxis";
			this.cbChartYAxis.Size = new System.Drawing.Size(132, 21);
			this.cbChartYAxis.TabIndex = 7;
			this.cbChartYAxis.SelectedIndexChanged += new System.EventHandler(this.cbChartYAxis_SelectedIndexChanged);
			// 
			// lChartValues
			// 
			this.lChartValues.AutoSize = true;
			this.lChartValues.Location = new System.Drawing.Point(23, 141);
			this.lChartValues.Name = "lChartValues";
			this.lChartValues.Size = new System.Drawing.Size(39, 13);
			this.lChartValues.TabIndex = 6;
			this.lChartValues.Text = "Values";
			this.lChartValues.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cbChartType
			// 
			this.cbChartType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.cbChartType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbChartType.FormattingEnabled = true;
			this.cbChartType.Location = new System.Drawing.Point(68, 111);
			this.cbChartType.Name = "cbChartType";
			this.cbChartType.Size = new System.Drawing.Size(132, 21);
			this.cbChartType.TabIndex = 5;
			this.cbChartType.SelectedIndexChanged += new System.EventHandler(this.cbChartYAxis_SelectedIndexChanged);
			// 
			// lChartType
			// 
			this.lChartType.AutoSize = true;
			this.lChartType.Location = new System.Drawing.Point(31, 114);
			this.lChartType.Name = "lChartType";
			this.lChartType.Size = new System.Drawing.Size(31, 13);
			this.lChartType.TabIndex = 4;
			this.lChartType.Text = "Type";
			this.lChartType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// chbDetailsCollapsed
			// 
			this.chbDetailsCollapsed.AutoSize = true;
			this.chbDetailsCollapsed.Location = new System.Drawing.Point(16, 20);
			this.chbDetailsCollapsed.Name = "chbDetailsCollapsed";
			this.chbDetailsCollapsed.Size = new System.Drawing.Size(136, 17);
			this.chbDetailsCollapsed.TabIndex = 0;
			this.chbDetailsCollapsed.Text = "Details (calls collapsed)";
			this.chbDetailsCollapsed.UseVisualStyleBackColor = true;
			this.chbDetailsCollapsed.CheckedChanged += new System.EventHandler(this.chbDetailsCollapsed_CheckedChanged);
			// 
			// chbChart
			// 
			this.chbChart.AutoSize = true;
			this.chbChart.Location = new System.Drawing.Point(16, 89);
			this.chbChart.Name = "chbChart";
			this.chbChart.Size = new System.Drawing.Size(51, 17);
			this.chbChart.TabIndex = 3;
			this.chbChart.Text = "Chart";
			this.chbChart.UseVisualStyleBackColor = true;
			this.chbChart.CheckedChanged += new System.EventHandler(this.chbSummary_CheckedChanged);
			// 
			// chbDetailsExpanded
			// 
			this.chbDetailsExpanded.AutoSize = true;
			this.chbDetailsExpanded.Location = new System.Drawing.Point(16, 43);
			this.chbDetailsExpanded.Name = "chbDetailsExpanded";
			this.chbDetailsExpanded.Size = new System.Drawing.Size(138, 17);
			this.chbDetailsExpanded.TabIndex = 1;
			this.chbDetailsExpanded.Text = "Details (calls expanded)";
			this.chbDetailsExpanded.UseVisualStyleBackColor = true;
			this.chbDetailsExpanded.CheckedChanged += new System.EventHandler(this.chbDetailsExpanded_CheckedChanged);
			// 
			// chbSummary
			// 
			this.chbSummary.AutoSize = true;
			this.chbSummary.Location = new System.Drawing.Point(16, 66);
			this.chbSummary.Name = "chbSummary";
			this.chbSummary.Size = new System.Drawing.Size(69, 17);
			this.chbSummary.TabIndex = 2;
			this.chbSummary.Text = "Summary";
			this.chbSummary.UseVisualStyleBackColor = true;
			this.chbSummary.CheckedChanged += new System.EventHandler(this.chbSummary_CheckedChanged);
			// 
			// panel8
			// 
			this.panel8.Controls.Add(this.chbShowEmptyLines);
			this.panel8.Controls.Add(this.chbShowTableHeadersOnEachPage);
			this.panel8.Controls.Add(this.chbShowReportName);
			this.panel8.Controls.Add(this.chbShowPrintDate);
			this.panel8.Controls.Add(this.chbShowPageNumbers);
			this.panel8.Controls.Add(this.label5);
			this.panel8.Controls.Add(this.tbReportTitle);
			this.panel8.Controls.Add(this.label6);
			this.panel8.Controls.Add(this.btnPageSetup);
			this.panel8.Controls.Add(this.cbOrientation);
			this.panel8.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel8.Location = new System.Drawing.Point(3, 3);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(222, 240);
			this.panel8.TabIndex = 9;
			// 
			// chbShowEmptyLines
			// 
			this.chbShowEmptyLines.AutoSize = true;
			this.chbShowEmptyLines.Location = new System.Drawing.Point(7, 218);
			this.chbShowEmptyLines.Name = "chbShowEmptyLines";
			this.chbShowEmptyLines.Size = new System.Drawing.Size(108, 17);
			this.chbShowEmptyLines.TabIndex = 9;
			this.chbShowEmptyLines.Text = "Show empty lines";
			this.chbShowEmptyLines.UseVisualStyleBackColor = true;
			this.chbShowEmptyLines.Click += new System.EventHandler(this.chbTemplateProperties_Click);
			// 
			// chbShowTableHeadersOnEachPage
			// 
			this.chbShowTableHeadersOnEachPage.AutoSize = true;
			this.chbShowTableHeadersOnEachPage.Location = new System.Drawing.Point(7, 195);
			this.chbShowTableHeadersOnEachPage.Name = "chbShowTableHeadersOnEachPage";
			this.chbShowTableHeadersOnEachPage.Size = new System.Drawing.Size(189, 17);
			this.chbShowTableHeadersOnEachPage.TabIndex = 8;
			this.chbShowTableHeadersOnEachPage.Text = "Show table headers on each page";
			this.chbShowTableHeadersOnEachPage.UseVisualStyleBackColor = true;
			this.chbShowTableHeadersOnEachPage.Click += new System.EventHandler(this.chbTemplateProperties_Click);
			// 
			// chbShowReportName
			// 
			this.chbShowReportName.AutoSize = true;
			this.chbShowReportName.Location = new System.Drawing.Point(7, 149);
			this.chbShowReportName.Name = "chbShowReportName";
			this.chbShowReportName.Size = new System.Drawing.Size(112, 17);
			this.chbShowReportName.TabIndex = 6;
			this.chbShowReportName.Text = "Show report name";
			this.chbShowReportName.UseVisualStyleBackColor = true;
			this.chbShowReportName.Click += new System.EventHandler(this.chbTemplateProperties_Click);
			// 
			// chbShowPrintDate
			// 
			this.chbShowPrintDate.AutoSize = true;
			this.chbShowPrintDate.Location = new System.Drawing.Point(7, 172);
			this.chbShowPrintDate.Name = "chbShowPrintDate";
			this.chbShowPrintDate.Size = new System.Drawing.Size(100, 17);
			this.chbShowPrintDate.TabIndex = 7;
			this.chbShowPrintDate.Text = "Show print date";
			this.chbShowPrintDate.UseVisualStyleBackColor = true;
			this.chbShowPrintDate.Click += new System.EventHandler(this.chbTemplateProperties_Click);
			// 
			// chbShowPageNumbers
			// 
			this.chbShowPageNumbers.AutoSize = true;
			this.chbShowPageNumbers.Location = new System.Drawing.Point(7, 126);
			this.chbShowPageNumbers.Name = "chbShowPageNumbers";
			this.chbShowPageNumbers.Size = new System.Drawing.Size(123, 17);
			this.chbShowPageNumbers.TabIndex = 5;
			this.chbShowPageNumbers.Text = "Show page numbers";
			this.chbShowPageNumbers.UseVisualStyleBackColor = true;
			this.chbShowPageNumbers.Click += new System.EventHandler(this.chbTemplateProperties_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(4, 7);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(62, 13);
			this.label5.TabIndex = 0;
			this.label5.Text = "Report Title";
			// 
			// tbReportTitle
			// 
			this.tbReportTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tbReportTitle.Location = new System.Drawing.Point(6, 23);
			this.tbReportTitle.Name = "tbReportTitle";
			this.tbReportTitle.Size = new System.Drawing.Size(210, 20);
			this.tbReportTitle.TabIndex = 1;
			this.tbReportTitle.TextChanged += new System.EventHandler(this.tbReportTitle_TextChanged);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(4, 51);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(84, 13);
			this.label6.TabIndex = 2;
			this.label6.Text = "Page orientation";
			// 
			// btnPageSetup
			// 
			this.btnPageSetup.Location = new System.Drawing.Point(6, 93);
			this.btnPageSetup.Name = "btnPageSetup";
			this.btnPageSetup.Size = new System.Drawing.Size(121, 23);
			this.btnPageSetup.TabIndex = 4;
			this.btnPageSetup.Text = "Page Setup...";
			this.btnPageSetup.UseVisualStyleBackColor = true;
			this.btnPageSetup.Click += new System.EventHandler(this.btnPageSetup_Click);
			// 
			// cbOrientation
			// 
			this.cbOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOrientation.FormattingEnabled = true;
			this.cbOrientation.Location = new System.Drawing.Point(7, 67);
			this.cbOrientation.Name = "cbOrientation";
			this.cbOrientation.Size = new System.Drawing.Size(119, 21);
			this.cbOrientation.TabIndex = 3;
			this.cbOrientation.SelectedIndexChanged += new System.EventHandler(this.cbOrientation_SelectedIndexChanged);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.Location = new System.Drawing.Point(2, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.gbConditions);
			this.splitContainer1.Panel1.Controls.Add(this.gbGrouping);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.tvData);
			this.splitContainer1.Panel2.Controls.Add(this.tcViews);
			this.splitContainer1.Panel2.Controls.Add(this.refreshPanel);
			this.splitContainer1.Panel2.Controls.Add(this.loadingPanel);
			this.splitContainer1.Size = new System.Drawing.Size(749, 599);
			this.splitContainer1.SplitterDistance = 138;
			this.splitContainer1.TabIndex = 15;
			// 
			// gbConditions
			// 
			this.gbConditions.Controls.Add(this.lbConditions);
			this.gbConditions.Controls.Add(this.toolStrip1);
			this.gbConditions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbConditions.Location = new System.Drawing.Point(0, 0);
			this.gbConditions.Name = "gbConditions";
			this.gbConditions.Size = new System.Drawing.Size(544, 138);
			this.gbConditions.TabIndex = 17;
			this.gbConditions.TabStop = false;
			this.gbConditions.Text = "Conditions";
			// 
			// lbConditions
			// 
			this.lbConditions.AfterValueChanged = null;
			this.lbConditions.AllowDrop = true;
			this.lbConditions.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lbConditions.ContextMenuStrip = this.pmConditions;
			this.lbConditions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbConditions.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.lbConditions.EditMode = MXreport.Controls.ConditionEditor.ConditionsEditMode.Full;
			this.lbConditions.FormattingEnabled = true;
			this.lbConditions.ItemHeight = 18;
			this.lbConditions.Location = new System.Drawing.Point(3, 41);
			this.lbConditions.Name = "lbConditions";
			this.lbConditions.ReportTemplate = null;
			this.lbConditions.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lbConditions.Size = new System.Drawing.Size(538, 94);
			this.lbConditions.TabIndex = 19;
			this.lbConditions.SelectedIndexChanged += new System.EventHandler(this.lbConditions_SelectedIndexChanged);
			this.lbConditions.DragDrop += new System.Windows.Forms.DragEventHandler(this.lbConditions_DragDrop);
			this.lbConditions.DragOver += new System.Windows.Forms.DragEventHandler(this.lbConditions_DragOver);
			this.lbConditions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbConditions_MouseDown);
			this.lbConditions.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lbConditions_MouseMove);
			// 
			// toolStrip1
			// 
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsbAddClause,
			this.tsbEditClause,
			this.tsbRemoveClause,
			this.toolStripSeparator4,
			this.toolStripDropDownButton1});
			this.toolStrip1.Location = new System.Drawing.Point(3, 16);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(538, 25);
			this.toolStrip1.TabIndex = 16;
			// 
			// tsbAddClause
			// 
			this.actionListConditions.SetAction(this.tsbAddClause, this.actNewClause);
			this.tsbAddClause.Image = global::MXreport.Properties.Resources.Plus;
			this.tsbAddClause.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAddClause.Name = "tsbAddClause";
			this.tsbAddClause.Size = new System.Drawing.Size(87, 22);
			this.tsbAddClause.Text = "Add Clause";
			this.tsbAddClause.ToolTipText = "Add clause";
			// 
			// tsbEditClause
			// 
			this.actionListConditions.SetAction(this.tsbEditClause, this.actEditClause);
			this.tsbEditClause.Image = global::MXreport.Properties.Resources.Pencil;
			this.tsbEditClause.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbEditClause.Name = "tsbEditClause";
			this.tsbEditClause.Size = new System.Drawing.Size(47, 22);
			this.tsbEditClause.Text = "Edit";
			// 
			// tsbRemoveClause
			// 
			this.actionListConditions.SetAction(this.tsbRemoveClause, this.actRemoveClause);
			this.tsbRemoveClause.Image = global::MXreport.Properties.Resources.Minus;
			this.tsbRemoveClause.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRemoveClause.Name = "tsbRemoveClause";
			this.tsbRemoveClause.Size = new System.Drawing.Size(121, 22);
			this.tsbRemoveClause.Text = "Remove Clause(s)";
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripDropDownButton1
			// 
			this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripMenuItem2,
			this.toolStripMenuItem5,
			this.toolStripMenuItem6});
			this.toolStripDropDownButton1.Image = global::MXreport.Properties.Resources.ConditionsGrouping;
			this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
			this.toolStripDropDownButton1.Size = new System.Drawing.Size(86, 22);
			this.toolStripDropDownButton1.Text = "Grouping";
			// 
			// toolStripMenuItem2
			// 
			this.actionListConditions.SetAction(this.toolStripMenuItem2, this.actCreateGroup);
			this.toolStripMenuItem2.Image = global::MXreport.Properties.Resources.ConditionsGroup;
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(162, 22);
			this.toolStripMenuItem2.Text = "Create group";
			this.toolStripMenuItem2.ToolTipText = "Combine selected clause(s) to separate group";
			// 
			// toolStripMenuItem5
			// 
			this.actionListConditions.SetAction(this.toolStripMenuItem5, this.actBreakGroup);
			this.toolStripMenuItem5.Image = global::MXreport.Properties.Resources.ConditionsBreakGroup;
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Size = new System.Drawing.Size(162, 22);
			this.toolStripMenuItem5.Text = "Break group";
			this.toolStripMenuItem5.ToolTipText = "Split selected clause(s) to separate groups";
			// 
			// toolStripMenuItem6
			// 
			this.actionListConditions.SetAction(this.toolStripMenuItem6, this.actCreateSubgroup);
			this.toolStripMenuItem6.Image = global::MXreport.Properties.Resources.ConditionsSubgroup;
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			this.toolStripMenuItem6.Size = new System.Drawing.Size(162, 22);
			this.toolStripMenuItem6.Text = "Create subgroup";
			this.toolStripMenuItem6.ToolTipText = "Create subgroup";
			// 
			// gbGrouping
			// 
			this.gbGrouping.Controls.Add(this.cbGroupBy4);
			this.gbGrouping.Controls.Add(this.cbGroupBy3);
			this.gbGrouping.Controls.Add(this.cbGroupBy1);
			this.gbGrouping.Controls.Add(this.cbGroupBy2);
			this.gbGrouping.Dock = System.Windows.Forms.DockStyle.Right;
			this.gbGrouping.Location = new System.Drawing.Point(544, 0);
			this.gbGrouping.Name = "gbGrouping";
			this.gbGrouping.Size = new System.Drawing.Size(205, 138);
			this.gbGrouping.TabIndex = 16;
			this.gbGrouping.TabStop = false;
			this.gbGrouping.Text = "Group By";
			// 
			// cbGroupBy4
			// 
			this.cbGroupBy4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbGroupBy4.FormattingEnabled = true;
			this.cbGroupBy4.Location = new System.Drawing.Point(6, 100);
			this.cbGroupBy4.Name = "cbGroupBy4";
			this.cbGroupBy4.Size = new System.Drawing.Size(193, 21);
			this.cbGroupBy4.TabIndex = 6;
			this.cbGroupBy4.SelectedIndexChanged += new System.EventHandler(this.cbGroupBy_SelectedIndexChanged);
			// 
			// cbGroupBy3
			// 
			this.cbGroupBy3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbGroupBy3.FormattingEnabled = true;
			this.cbGroupBy3.Location = new System.Drawing.Point(6, 73);
			this.cbGroupBy3.Name = "cbGroupBy3";
			this.cbGroupBy3.Size = new System.Drawing.Size(193, 21);
			this.cbGroupBy3.TabIndex = 5;
			this.cbGroupBy3.SelectedIndexChanged += new System.EventHandler(this.cbGroupBy_SelectedIndexChanged);
			// 
			// cbGroupBy1
			// 
			this.cbGroupBy1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbGroupBy1.FormattingEnabled = true;
			this.cbGroupBy1.Location = new System.Drawing.Point(6, 19);
			this.cbGroupBy1.Name = "cbGroupBy1";
			this.cbGroupBy1.Size = new System.Drawing.Size(193, 21);
			this.cbGroupBy1.TabIndex = 1;
			this.cbGroupBy1.SelectedIndexChanged += new System.EventHandler(this.cbGroupBy_SelectedIndexChanged);
			// 
			// cbGroupBy2
			// 
			this.cbGroupBy2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbGroupBy2.FormattingEnabled = true;
			this.cbGroupBy2.Location = new System.Drawing.Point(6, 46);
			this.cbGroupBy2.Name = "cbGroupBy2";
			this.cbGroupBy2.Size = new System.Drawing.Size(193, 21);
			this.cbGroupBy2.TabIndex = 3;
			this.cbGroupBy2.SelectedIndexChanged += new System.EventHandler(this.cbGroupBy_SelectedIndexChanged);
			// 
			// tvData
			// 
			this.tvData.AllowColumnProperties = true;
			this.tvData.AllowColumnReorder = true;
			this.tvData.AllowDrop = true;
			this.tvData.BackColor = System.Drawing.SystemColors.Window;
			this.tvData.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tvData.ColumnHeaderHeight = 22;
			this.tvData.ContextMenuStrip = this.pmDataView;
			this.tvData.DefaultHeaderRowHeight = 22;
			this.tvData.DefaultToolTipProvider = null;
			this.tvData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvData.DragDropMarkColor = System.Drawing.Color.Black;
			this.tvData.FullRowSelect = true;
			this.tvData.HeaderAutoHeight = false;
			this.tvData.HighlightDropPosition = false;
			this.tvData.HotColumn = null;
			this.tvData.LineColor = System.Drawing.SystemColors.ControlDark;
			this.tvData.Location = new System.Drawing.Point(0, 54);
			this.tvData.Model = null;
			this.tvData.Name = "tvData";
			this.tvData.RowHeight = 20;
			this.tvData.SelectedNode = null;
			this.tvData.SelectionMode = Cyronex.UI.Tree.TreeSelectionMode.Multi;
			this.tvData.Size = new System.Drawing.Size(749, 403);
			this.tvData.TabIndex = 4;
			this.tvData.UseColumns = true;
			this.tvData.Changed += new System.EventHandler<MXreport.ReportDataView.TreeColumnProprtiesEventArgs>(this.tvData_Changed);
			this.tvData.NodeMouseClick += new System.EventHandler<Cyronex.UI.Tree.TreeNodeAdvMouseEventArgs>(this.tvData_NodeMouseClick);
			this.tvData.NodeMouseDoubleClick += new System.EventHandler<Cyronex.UI.Tree.TreeNodeAdvMouseEventArgs>(this.tvData_NodeMouseDoubleClick);
			this.tvData.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvData_DragDrop);
			this.tvData.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvData_DragEnter);
			// 
			// tcViews
			// 
			this.tcViews.Controls.Add(this.tpDataView);
			this.tcViews.ImageList = this.imgReportView;
			this.tcViews.Location = new System.Drawing.Point(155, 94);
			this.tcViews.Name = "tcViews";
			this.tcViews.SelectedIndex = 0;
			this.tcViews.Size = new System.Drawing.Size(413, 279);
			this.tcViews.TabIndex = 12;
			this.tcViews.Visible = false;
			// 
			// tpDataView
			// 
			this.tpDataView.Controls.Add(this.ReportPreview);
			this.tpDataView.Controls.Add(this.gbSettings);
			this.tpDataView.ImageIndex = 0;
			this.tpDataView.Location = new System.Drawing.Point(4, 23);
			this.tpDataView.Name = "tpDataView";
			this.tpDataView.Padding = new System.Windows.Forms.Padding(3);
			this.tpDataView.Size = new System.Drawing.Size(405, 252);
			this.tpDataView.TabIndex = 0;
			this.tpDataView.Text = "Details";
			this.tpDataView.UseVisualStyleBackColor = true;
			// 
			// ReportPreview
			// 
			this.ReportPreview.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.ReportPreview.Buttons = ((FastReport.PreviewButtons)((((FastReport.PreviewButtons.Print | FastReport.PreviewButtons.Find) 
			| FastReport.PreviewButtons.Zoom) 
			| FastReport.PreviewButtons.Navigator)));
			this.ReportPreview.Font = new System.Drawing.Font("Tahoma", 8F);
			this.ReportPreview.Location = new System.Drawing.Point(57, 66);
			this.ReportPreview.Name = "ReportPreview";
			this.ReportPreview.Size = new System.Drawing.Size(170, 30);
			this.ReportPreview.TabIndex = 5;
			this.ReportPreview.UIStyle = FastReport.Utils.UIStyle.Office2007Black;
			this.ReportPreview.Visible = false;
			// 
			// gbSettings
			// 
			this.gbSettings.Controls.Add(this.panel7);
			this.gbSettings.Controls.Add(this.checkBox3);
			this.gbSettings.Controls.Add(this.checkBox2);
			this.gbSettings.Location = new System.Drawing.Point(65, 191);
			this.gbSettings.Name = "gbSettings";
			this.gbSettings.Size = new System.Drawing.Size(337, 210);
			this.gbSettings.TabIndex = 15;
			this.gbSettings.TabStop = false;
			this.gbSettings.Text = "General Settings";
			this.gbSettings.Visible = false;
			// 
			// panel7
			// 
			this.panel7.Controls.Add(this.tableLayoutPanel1);
			this.panel7.Location = new System.Drawing.Point(0, 112);
			this.panel7.Name = "panel7";
			this.panel7.Padding = new System.Windows.Forms.Padding(4);
			this.panel7.Size = new System.Drawing.Size(323, 85);
			this.panel7.TabIndex = 5;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 5;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.Controls.Add(this.radioButton4, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.radioButton5, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.radioButton1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.radioButton2, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.rbNone, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.pictureBox1, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(4, 4);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(315, 77);
			this.tableLayoutPanel1.TabIndex = 1;
			// 
			// radioButton4
			// 
			this.radioButton4.AutoSize = true;
			this.radioButton4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.radioButton4.Location = new System.Drawing.Point(66, 57);
			this.radioButton4.Name = "radioButton4";
			this.radioButton4.Size = new System.Drawing.Size(57, 17);
			this.radioButton4.TabIndex = 11;
			this.radioButton4.TabStop = true;
			this.radioButton4.Text = "Column";
			this.radioButton4.UseVisualStyleBackColor = true;
			// 
			// radioButton5
			// 
			this.radioButton5.AutoSize = true;
			this.radioButton5.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.radioButton5.Location = new System.Drawing.Point(192, 57);
			this.radioButton5.Name = "radioButton5";
			this.radioButton5.Size = new System.Drawing.Size(57, 17);
			this.radioButton5.TabIndex = 10;
			this.radioButton5.TabStop = true;
			this.radioButton5.Text = "Pie";
			this.radioButton5.UseVisualStyleBackColor = true;
			// 
			// radioButton1
			// 
			this.radioButton1.AutoSize = true;
			this.radioButton1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.radioButton1.Location = new System.Drawing.Point(255, 57);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(57, 17);
			this.radioButton1.TabIndex = 9;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "Pie";
			this.radioButton1.UseVisualStyleBackColor = true;
			// 
			// radioButton2
			// 
			this.radioButton2.AutoSize = true;
			this.radioButton2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.radioButton2.Location = new System.Drawing.Point(129, 57);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(57, 17);
			this.radioButton2.TabIndex = 8;
			this.radioButton2.TabStop = true;
			this.radioButton2.Text = "List";
			this.radioButton2.UseVisualStyleBackColor = true;
			// 
			// rbNone
			// 
			this.rbNone.AutoSize = true;
			this.rbNone.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.rbNone.Location = new System.Drawing.Point(3, 57);
			this.rbNone.Name = "rbNone";
			this.rbNone.Size = new System.Drawing.Size(57, 17);
			this.rbNone.TabIndex = 0;
			this.rbNone.TabStop = true;
			this.rbNone.Text = "None";
			this.rbNone.UseVisualStyleBackColor = true;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(3, 3);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(34, 34);
			this.pictureBox1.TabIndex = 7;
			this.pictureBox1.TabStop = false;
			// 
			// checkBox3
			// 
			this.checkBox3.AutoSize = true;
			this.checkBox3.Location = new System.Drawing.Point(12, 81);
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.Size = new System.Drawing.Size(58, 17);
			this.checkBox3.TabIndex = 3;
			this.checkBox3.Text = "Details";
			this.checkBox3.UseVisualStyleBackColor = true;
			// 
			// checkBox2
			// 
			this.checkBox2.AutoSize = true;
			this.checkBox2.Location = new System.Drawing.Point(127, 81);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(69, 17);
			this.checkBox2.TabIndex = 2;
			this.checkBox2.Text = "Summary";
			this.checkBox2.UseVisualStyleBackColor = true;
			// 
			// refreshPanel
			// 
			this.refreshPanel.AutoSize = true;
			this.refreshPanel.BackColor = System.Drawing.SystemColors.Info;
			this.refreshPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.refreshPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.refreshPanel.Location = new System.Drawing.Point(0, 27);
			this.refreshPanel.Name = "refreshPanel";
			this.refreshPanel.Size = new System.Drawing.Size(749, 27);
			this.refreshPanel.TabIndex = 3;
			this.refreshPanel.Visible = false;
			this.refreshPanel.VisibleRefreshLink = true;
			this.refreshPanel.RefreshClicked += new System.EventHandler(this.refreshPanel1_RefreshClicked);
			// 
			// loadingPanel
			// 
			this.loadingPanel.AutoSize = true;
			this.loadingPanel.BackColor = System.Drawing.SystemColors.Info;
			this.loadingPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.loadingPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.loadingPanel.Location = new System.Drawing.Point(0, 0);
			this.loadingPanel.Name = "loadingPanel";
			this.loadingPanel.Size = new System.Drawing.Size(749, 27);
			this.loadingPanel.TabIndex = 7;
			this.loadingPanel.Visible = false;
			this.loadingPanel.CancelClicked += new System.EventHandler(this.loadingPanel_CancelClicked);
			// 
			// imgsDataView
			// 
			this.imgsDataView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgsDataView.ImageStream")));
			this.imgsDataView.TransparentColor = System.Drawing.Color.Transparent;
			this.imgsDataView.Images.SetKeyName(0, "icon_arrow_right.png");
			this.imgsDataView.Images.SetKeyName(1, "icon_arrow_down_right.png");
			this.imgsDataView.Images.SetKeyName(2, "Session.png");
			this.imgsDataView.Images.SetKeyName(3, "Call.png");
			this.imgsDataView.Images.SetKeyName(4, "Session-First.png");
			this.imgsDataView.Images.SetKeyName(5, "Session-Last.ico");
			this.imgsDataView.Images.SetKeyName(6, "Call-Init.png");
			this.imgsDataView.Images.SetKeyName(7, "Call-End.png");
			this.imgsDataView.Images.SetKeyName(8, "red-diamond.ico");
			// 
			// Actions
			// 
			this.Actions.Actions.Add(this.actSave);
			this.Actions.Actions.Add(this.actRefresh);
			this.Actions.Actions.Add(this.actRunReport);
			this.Actions.Actions.Add(this.actPreview);
			this.Actions.Actions.Add(this.actSaveAs);
			this.Actions.ContainerControl = this;
			// 
			// actPreview
			// 
			this.actPreview.Image = global::MXreport.Properties.Resources.Preview;
			this.actPreview.ShortcutKeys = System.Windows.Forms.Keys.W | System.Windows.Forms.Keys.Control;
			this.actPreview.Text = "&Preview";
			this.actPreview.ToolTipText = "Preview Report";
			this.actPreview.Execute += new System.EventHandler(this.actPreview_Execute);
			// 
			// actSaveAs
			// 
			this.actSaveAs.Text = "Save Template as...";
			this.actSaveAs.Execute += new System.EventHandler(this.actSaveAs_Execute);
			// 
			// actionListConditions
			// 
			this.actionListConditions.Actions.Add(this.actRemoveClause);
			this.actionListConditions.Actions.Add(this.actCreateGroup);
			this.actionListConditions.Actions.Add(this.actBreakGroup);
			this.actionListConditions.Actions.Add(this.actCreateSubgroup);
			this.actionListConditions.Actions.Add(this.actEditClause);
			this.actionListConditions.Actions.Add(this.actNewClause);
			this.actionListConditions.ContainerControl = this;
			// 
			// actNewClause
			// 
			this.actNewClause.Image = global::MXreport.Properties.Resources.Plus;
			this.actNewClause.Text = "Add Clause";
			this.actNewClause.Execute += new System.EventHandler(this.actNewClause_Execute);
			// 
			// actEditClause
			// 
			this.actEditClause.Image = global::MXreport.Properties.Resources.Pencil;
			this.actEditClause.Text = "Edit";
			this.actEditClause.ToolTipText = "Edit selected clause";
			this.actEditClause.Execute += new System.EventHandler(this.actEditClause_Execute);
			// 
			// EditReportForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1009, 603);
			this.Controls.Add(this.toolbar);
			this.Controls.Add(this.mainMenu);
			this.Controls.Add(this.spltClient);
			this.DockAreas = Cyronex.UI.Docking.DockAreas.Document;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.mainMenu;
			this.Name = "EditReportForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Report";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditReportForm_FormClosing);
			this.Shown += new System.EventHandler(this.EditReportForm_Shown);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
			this.splitContainer2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.splitContainer3.Panel1.ResumeLayout(false);
			this.splitContainer3.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
			this.splitContainer3.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.pmConditions.ResumeLayout(false);
			this.pmDataView.ResumeLayout(false);
			this.toolbar.ResumeLayout(false);
			this.toolbar.PerformLayout();
			this.mainMenu.ResumeLayout(false);
			this.mainMenu.PerformLayout();
			this.splitContainer4.Panel1.ResumeLayout(false);
			this.splitContainer4.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).EndInit();
			this.splitContainer4.ResumeLayout(false);
			this.panel10.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			this.spltClient.Panel1.ResumeLayout(false);
			this.spltClient.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.spltClient)).EndInit();
			this.spltClient.ResumeLayout(false);
			this.tcReportProperties.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.pnlElementHint.ResumeLayout(false);
			this.pnlElementHintCaption.ResumeLayout(false);
			this.pnlElementHintCaption.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.infoPicture)).EndInit();
			this.panel14.ResumeLayout(false);
			this.tpReportProperties.ResumeLayout(false);
			this.pnlCallReportSettings.ResumeLayout(false);
			this.gbSessionFilter.ResumeLayout(false);
			this.gbSessionFilter.PerformLayout();
			this.gbOuput.ResumeLayout(false);
			this.gbOuput.PerformLayout();
			this.panel8.ResumeLayout(false);
			this.panel8.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.gbConditions.ResumeLayout(false);
			this.gbConditions.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.gbGrouping.ResumeLayout(false);
			this.tcViews.ResumeLayout(false);
			this.tpDataView.ResumeLayout(false);
			this.gbSettings.ResumeLayout(false);
			this.gbSettings.PerformLayout();
			this.panel7.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Actions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.actionListConditions)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion
        }
}
