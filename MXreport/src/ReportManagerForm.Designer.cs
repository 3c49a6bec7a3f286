namespace MXreport
{
    partial class ReportManagerForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportManagerForm));
            Cyronex.UI.Docking.DockPanelSkin dockPanelSkin1 = new Cyronex.UI.Docking.DockPanelSkin();
            Cyronex.UI.Docking.AutoHideStripSkin autoHideStripSkin1 = new Cyronex.UI.Docking.AutoHideStripSkin();
            Cyronex.UI.Docking.DockPanelGradient dockPanelGradient1 = new Cyronex.UI.Docking.DockPanelGradient();
            Cyronex.UI.Docking.TabGradient tabGradient1 = new Cyronex.UI.Docking.TabGradient();
            Cyronex.UI.Docking.DockPaneStripSkin dockPaneStripSkin1 = new Cyronex.UI.Docking.DockPaneStripSkin();
            Cyronex.UI.Docking.DockPaneStripGradient dockPaneStripGradient1 = new Cyronex.UI.Docking.DockPaneStripGradient();
            Cyronex.UI.Docking.TabGradient tabGradient2 = new Cyronex.UI.Docking.TabGradient();
            Cyronex.UI.Docking.DockPanelGradient dockPanelGradient2 = new Cyronex.UI.Docking.DockPanelGradient();
            Cyronex.UI.Docking.TabGradient tabGradient3 = new Cyronex.UI.Docking.TabGradient();
            Cyronex.UI.Docking.DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new Cyronex.UI.Docking.DockPaneStripToolWindowGradient();
            Cyronex.UI.Docking.TabGradient tabGradient4 = new Cyronex.UI.Docking.TabGradient();
            Cyronex.UI.Docking.TabGradient tabGradient5 = new Cyronex.UI.Docking.TabGradient();
            Cyronex.UI.Docking.DockPanelGradient dockPanelGradient3 = new Cyronex.UI.Docking.DockPanelGradient();
            Cyronex.UI.Docking.TabGradient tabGradient6 = new Cyronex.UI.Docking.TabGradient();
            Cyronex.UI.Docking.TabGradient tabGradient7 = new Cyronex.UI.Docking.TabGradient();
            this.btnRunReport = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tvTemplates = new Cyronex.UI.ZTreeView();
            this.cmsTemplateTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiScheduler = new System.Windows.Forms.ToolStripMenuItem();
            this.dynamicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openSchedulerItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.reportsDock = new Cyronex.UI.Docking.DockPanel();
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiNewTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEditTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRemoveTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCloneReport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRename = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiAddFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem18 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem17 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiGenerateReport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolbar = new System.Windows.Forms.ToolStrip();
            this.tsbNewTemplate = new System.Windows.Forms.ToolStripButton();
            this.tsbEditTemplate = new System.Windows.Forms.ToolStripButton();
            this.tsbDeleteTemplate = new System.Windows.Forms.ToolStripButton();
            this.tsbCloneTemplate = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbGenerateReport = new System.Windows.Forms.ToolStripButton();
            this.Actions = new Cyronex.UI.Actions.ActionList();
            this.actRunReport = new Cyronex.UI.Actions.Action();
            this.actNew = new Cyronex.UI.Actions.Action();
            this.actEdit = new Cyronex.UI.Actions.Action();
            this.actRemove = new Cyronex.UI.Actions.Action();
            this.actClone = new Cyronex.UI.Actions.Action();
            this.actRename = new Cyronex.UI.Actions.Action();
            this.actAddFolder = new Cyronex.UI.Actions.Action();
            this.actImport = new Cyronex.UI.Actions.Action();
            this.actExport = new Cyronex.UI.Actions.Action();
            this.actShowReportInfo = new Cyronex.UI.Actions.Action();
            this.sfdExport = new System.Windows.Forms.SaveFileDialog();
            this.ofdImport = new System.Windows.Forms.OpenFileDialog();
            this.timerShowNodeToolTip = new System.Windows.Forms.Timer(this.components);
            this.FileWatcher = new System.IO.FileSystemWatcher();
            this.actAddSubFolder = new Cyronex.UI.Actions.Action();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.cmsTemplateTree.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.mainMenu.SuspendLayout();
            this.toolbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Actions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FileWatcher)).BeginInit();
            this.SuspendLayout();
            // 
            // btnRunReport
            // 
            this.Actions.SetAction(this.btnRunReport, this.actRunReport);
            this.btnRunReport.Image = global::MXreport.Properties.Resources.Run;
            this.btnRunReport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRunReport.Location = new System.Drawing.Point(-1, 2);
            this.btnRunReport.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnRunReport.Name = "btnRunReport";
            this.btnRunReport.Size = new System.Drawing.Size(98, 24);
            this.btnRunReport.TabIndex = 14;
            this.btnRunReport.Text = "R&un Report...";
            this.btnRunReport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnRunReport.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(607, 4);
            this.btnClose.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(52, 21);
            this.btnClose.TabIndex = 15;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 341);
            this.panel1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(668, 30);
            this.panel1.TabIndex = 17;
            this.panel1.Visible = false;
            // 
            // images
            // 
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
            this.images.TransparentColor = System.Drawing.Color.Transparent;
            this.images.Images.SetKeyName(0, "Folder.png");
            this.images.Images.SetKeyName(1, "Report.png");
            this.images.Images.SetKeyName(2, "Report-Protected.png");
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.panel2);
            this.splitContainer1.Panel1MinSize = 100;
            this.splitContainer1.Panel2.Controls.Add(this.panel3);
            this.splitContainer1.Panel2MinSize = 100;
            this.splitContainer1.Size = new System.Drawing.Size(668, 341);
            this.splitContainer1.SplitterDistance = 239;
            this.splitContainer1.SplitterWidth = 3;
            this.splitContainer1.TabIndex = 18;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tvTemplates);
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.panel2.Size = new System.Drawing.Size(239, 341);
            this.panel2.TabIndex = 21;
            // 
            // tvTemplates
            // 
            this.tvTemplates.AllowDrop = true;
            this.tvTemplates.ContextMenuStrip = this.cmsTemplateTree;
            this.tvTemplates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvTemplates.FullRowSelect = true;
            this.tvTemplates.HideSelection = false;
            this.tvTemplates.ImageIndex = 0;
            this.tvTemplates.ImageList = this.images;
            this.tvTemplates.LabelEdit = true;
            this.tvTemplates.Location = new System.Drawing.Point(6, 23);
            this.tvTemplates.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tvTemplates.Name = "tvTemplates";
            this.tvTemplates.SelectedImageIndex = 0;
            this.tvTemplates.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("tvTemplates.SelectedNodes")));
            this.tvTemplates.ShowRootLines = false;
            this.tvTemplates.Size = new System.Drawing.Size(227, 287);
            this.tvTemplates.TabIndex = 8;
            this.tvTemplates.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvTemplates_BeforeLabelEdit);
            this.tvTemplates.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvTemplates_AfterLabelEdit);
            this.tvTemplates.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvTemplates_AfterSelect);
            this.tvTemplates.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvTemplates_NodeMouseDoubleClick);
            this.tvTemplates.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvTemplates_DragDrop);
            this.tvTemplates.DragOver += new System.Windows.Forms.DragEventHandler(this.tvTemplates_DragOver);
            this.tvTemplates.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvTemplates_KeyDown);
            this.tvTemplates.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tvTemplates_MouseDoubleClick);
            this.tvTemplates.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvTemplates_MouseDown);
            this.tvTemplates.MouseLeave += new System.EventHandler(this.tvTemplates_MouseLeave);
            this.tvTemplates.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tvTemplates_MouseMove);
            // 
            // cmsTemplateTree
            // 
            this.cmsTemplateTree.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.cmsTemplateTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem5,
            this.toolStripMenuItem6,
            this.toolStripMenuItem7,
            this.toolStripMenuItem8,
            this.toolStripMenuItem12,
            this.toolStripSeparator1,
            this.toolStripMenuItem14,
            this.toolStripSeparator3,
            this.tsmiScheduler,
            this.openSchedulerItem,
            this.toolStripMenuItem2,
            this.toolStripMenuItem9,
            this.toolStripMenuItem10,
            this.toolStripSeparator4,
            this.toolStripMenuItem11});
            this.cmsTemplateTree.Name = "contextMenuStrip1";
            this.cmsTemplateTree.Size = new System.Drawing.Size(225, 358);
            this.cmsTemplateTree.Opening += new System.ComponentModel.CancelEventHandler(this.cmsTemplateTree_Opening);
            // 
            // toolStripMenuItem5
            // 
            this.Actions.SetAction(this.toolStripMenuItem5, this.actNew);
            this.toolStripMenuItem5.Image = global::MXreport.Properties.Resources.New;
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.ShortcutKeyDisplayString = "Ins";
            this.toolStripMenuItem5.ShortcutKeys = System.Windows.Forms.Keys.Insert;
            this.toolStripMenuItem5.Size = new System.Drawing.Size(224, 30);
            this.toolStripMenuItem5.Text = "&New Template...";
            // 
            // toolStripMenuItem6
            // 
            this.Actions.SetAction(this.toolStripMenuItem6, this.actEdit);
            this.toolStripMenuItem6.Image = global::MXreport.Properties.Resources.Edit;
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.toolStripMenuItem6.Size = new System.Drawing.Size(224, 30);
            this.toolStripMenuItem6.Text = "&Edit Template...";
            // 
            // toolStripMenuItem7
            // 
            this.Actions.SetAction(this.toolStripMenuItem7, this.actRemove);
            this.toolStripMenuItem7.Image = global::MXreport.Properties.Resources.Delete;
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.ShortcutKeyDisplayString = "Ctrl+Del";
            this.toolStripMenuItem7.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Delete)));
            this.toolStripMenuItem7.Size = new System.Drawing.Size(224, 30);
            this.toolStripMenuItem7.Text = "&Remove";
            // 
            // toolStripMenuItem8
            // 
            this.Actions.SetAction(this.toolStripMenuItem8, this.actClone);
            this.toolStripMenuItem8.Image = global::MXreport.Properties.Resources.ReportClone;
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(224, 30);
            this.toolStripMenuItem8.Text = "&Clone Template";
            // 
            // toolStripMenuItem12
            // 
            this.Actions.SetAction(this.toolStripMenuItem12, this.actRename);
            this.toolStripMenuItem12.Image = global::MXreport.Properties.Resources.Rename;
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            this.toolStripMenuItem12.ShortcutKeyDisplayString = "F2";
            this.toolStripMenuItem12.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.toolStripMenuItem12.Size = new System.Drawing.Size(224, 30);
            this.toolStripMenuItem12.Text = "Ren&ame";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(221, 6);
            // 
            // toolStripMenuItem14
            // 
            this.Actions.SetAction(this.toolStripMenuItem14, this.actAddFolder);
            this.toolStripMenuItem14.Name = "toolStripMenuItem14";
            this.toolStripMenuItem14.Size = new System.Drawing.Size(224, 30);
            this.toolStripMenuItem14.Text = "Add folder";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(221, 6);
            // 
            // tsmiScheduler
            // 
            this.tsmiScheduler.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dynamicToolStripMenuItem});
            this.tsmiScheduler.Name = "tsmiScheduler";
            this.tsmiScheduler.Size = new System.Drawing.Size(224, 30);
            this.tsmiScheduler.Text = "Schedule selected report(s)";
            this.tsmiScheduler.Click += new System.EventHandler(this.tsmiScheduler_Click);
            // 
            // dynamicToolStripMenuItem
            // 
            this.dynamicToolStripMenuItem.Name = "dynamicToolStripMenuItem";
            this.dynamicToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.dynamicToolStripMenuItem.Text = "[dynamic]";
            // 
            // openSchedulerItem
            // 
            this.openSchedulerItem.Name = "openSchedulerItem";
            this.openSchedulerItem.Size = new System.Drawing.Size(224, 30);
            this.openSchedulerItem.Text = "Open Scheduler...";
            this.openSchedulerItem.Click += new System.EventHandler(this.openSchedulerItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(221, 6);
            // 
            // toolStripMenuItem9
            // 
            this.Actions.SetAction(this.toolStripMenuItem9, this.actImport);
            this.toolStripMenuItem9.Image = global::MXreport.Properties.Resources.Import;
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(224, 30);
            this.toolStripMenuItem9.Text = "&Import Template(s)...";
            // 
            // toolStripMenuItem10
            // 
            this.Actions.SetAction(this.toolStripMenuItem10, this.actExport);
            this.toolStripMenuItem10.Image = global::MXreport.Properties.Resources.Export;
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(224, 30);
            this.toolStripMenuItem10.Text = "E&xport Template(s)...";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(221, 6);
            // 
            // toolStripMenuItem11
            // 
            this.Actions.SetAction(this.toolStripMenuItem11, this.actRunReport);
            this.toolStripMenuItem11.Image = global::MXreport.Properties.Resources.Run;
            this.toolStripMenuItem11.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.toolStripMenuItem11.Size = new System.Drawing.Size(224, 30);
            this.toolStripMenuItem11.Text = "R&un Report...";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnRunReport);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(6, 310);
            this.panel4.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(227, 25);
            this.panel4.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Top;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label3.Location = new System.Drawing.Point(6, 6);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(227, 17);
            this.label3.TabIndex = 3;
            this.label3.Text = "Available Reports";
            this.label3.Visible = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.reportsDock);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.panel3.Size = new System.Drawing.Size(426, 341);
            this.panel3.TabIndex = 21;
            // 
            // reportsDock
            // 
            this.reportsDock.ActiveAutoHideContent = null;
            this.reportsDock.AllowEndUserNestedDocking = false;
            this.reportsDock.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportsDock.DockBackColor = System.Drawing.SystemColors.Control;
            this.reportsDock.DocumentStyle = Cyronex.UI.Docking.DocumentStyle.DockingWindow;
            this.reportsDock.Location = new System.Drawing.Point(6, 6);
            this.reportsDock.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.reportsDock.Name = "reportsDock";
            this.reportsDock.ShowDocumentIcon = true;
            this.reportsDock.Size = new System.Drawing.Size(414, 329);
            dockPanelGradient1.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient1.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            dockPanelGradient1.StartColor = System.Drawing.SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            tabGradient1.EndColor = System.Drawing.SystemColors.Control;
            tabGradient1.StartColor = System.Drawing.SystemColors.Control;
            tabGradient1.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            tabGradient2.EndColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient2.StartColor = System.Drawing.SystemColors.ControlLight;
            tabGradient2.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = System.Drawing.SystemColors.ControlLightLight;
            dockPanelGradient2.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            dockPanelGradient2.StartColor = System.Drawing.SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            tabGradient4.EndColor = System.Drawing.SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient4.StartColor = System.Drawing.SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = System.Drawing.SystemColors.Control;
            tabGradient5.StartColor = System.Drawing.SystemColors.Control;
            tabGradient5.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient6.StartColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = System.Drawing.Color.Transparent;
            tabGradient7.StartColor = System.Drawing.Color.Transparent;
            tabGradient7.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            this.reportsDock.Skin = dockPanelSkin1;
            this.reportsDock.TabIndex = 10;
            // 
            // mainMenu
            // 
            this.mainMenu.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mainMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.tsmiTemplate});
            this.mainMenu.Location = new System.Drawing.Point(0, 323);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.mainMenu.Size = new System.Drawing.Size(668, 18);
            this.mainMenu.TabIndex = 19;
            this.mainMenu.Text = "mainMenu";
            this.mainMenu.Visible = false;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewTemplate,
            this.tsmiEditTemplate,
            this.tsmiRemoveTemplate,
            this.tsmiCloneReport,
            this.tsmiRename,
            this.toolStripSeparator5,
            this.tsmiAddFolder,
            this.toolStripMenuItem3,
            this.toolStripMenuItem18,
            this.toolStripMenuItem17});
            this.fileToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.fileToolStripMenuItem.MergeIndex = 0;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 14);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // tsmiNewTemplate
            // 
            this.Actions.SetAction(this.tsmiNewTemplate, this.actNew);
            this.tsmiNewTemplate.Image = global::MXreport.Properties.Resources.New;
            this.tsmiNewTemplate.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.tsmiNewTemplate.MergeIndex = 0;
            this.tsmiNewTemplate.Name = "tsmiNewTemplate";
            this.tsmiNewTemplate.ShortcutKeyDisplayString = "Ins";
            this.tsmiNewTemplate.ShortcutKeys = System.Windows.Forms.Keys.Insert;
            this.tsmiNewTemplate.Size = new System.Drawing.Size(194, 22);
            this.tsmiNewTemplate.Text = "&New Template...";
            // 
            // tsmiEditTemplate
            // 
            this.Actions.SetAction(this.tsmiEditTemplate, this.actEdit);
            this.tsmiEditTemplate.Image = global::MXreport.Properties.Resources.Edit;
            this.tsmiEditTemplate.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.tsmiEditTemplate.MergeIndex = 1;
            this.tsmiEditTemplate.Name = "tsmiEditTemplate";
            this.tsmiEditTemplate.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.tsmiEditTemplate.Size = new System.Drawing.Size(194, 22);
            this.tsmiEditTemplate.Text = "&Edit Template...";
            // 
            // tsmiRemoveTemplate
            // 
            this.Actions.SetAction(this.tsmiRemoveTemplate, this.actRemove);
            this.tsmiRemoveTemplate.Image = global::MXreport.Properties.Resources.Delete;
            this.tsmiRemoveTemplate.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.tsmiRemoveTemplate.MergeIndex = 2;
            this.tsmiRemoveTemplate.Name = "tsmiRemoveTemplate";
            this.tsmiRemoveTemplate.ShortcutKeyDisplayString = "Ctrl+Del";
            this.tsmiRemoveTemplate.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Delete)));
            this.tsmiRemoveTemplate.Size = new System.Drawing.Size(194, 22);
            this.tsmiRemoveTemplate.Text = "&Remove";
            // 
            // tsmiCloneReport
            // 
            this.Actions.SetAction(this.tsmiCloneReport, this.actClone);
            this.tsmiCloneReport.Image = global::MXreport.Properties.Resources.ReportClone;
            this.tsmiCloneReport.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.tsmiCloneReport.MergeIndex = 3;
            this.tsmiCloneReport.Name = "tsmiCloneReport";
            this.tsmiCloneReport.Size = new System.Drawing.Size(194, 22);
            this.tsmiCloneReport.Text = "&Clone Template";
            // 
            // tsmiRename
            // 
            this.Actions.SetAction(this.tsmiRename, this.actRename);
            this.tsmiRename.Image = global::MXreport.Properties.Resources.Rename;
            this.tsmiRename.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.tsmiRename.MergeIndex = 4;
            this.tsmiRename.Name = "tsmiRename";
            this.tsmiRename.ShortcutKeyDisplayString = "F2";
            this.tsmiRename.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.tsmiRename.Size = new System.Drawing.Size(194, 22);
            this.tsmiRename.Text = "Ren&ame";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator5.MergeIndex = 5;
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(191, 6);
            // 
            // tsmiAddFolder
            // 
            this.Actions.SetAction(this.tsmiAddFolder, this.actAddFolder);
            this.tsmiAddFolder.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.tsmiAddFolder.MergeIndex = 6;
            this.tsmiAddFolder.Name = "tsmiAddFolder";
            this.tsmiAddFolder.Size = new System.Drawing.Size(194, 22);
            this.tsmiAddFolder.Text = "Add folder";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripMenuItem3.MergeIndex = 7;
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(191, 6);
            // 
            // toolStripMenuItem18
            // 
            this.Actions.SetAction(this.toolStripMenuItem18, this.actExport);
            this.toolStripMenuItem18.Image = global::MXreport.Properties.Resources.Export;
            this.toolStripMenuItem18.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripMenuItem18.MergeIndex = 8;
            this.toolStripMenuItem18.Name = "toolStripMenuItem18";
            this.toolStripMenuItem18.Size = new System.Drawing.Size(194, 22);
            this.toolStripMenuItem18.Text = "E&xport Template(s)...";
            // 
            // toolStripMenuItem17
            // 
            this.Actions.SetAction(this.toolStripMenuItem17, this.actImport);
            this.toolStripMenuItem17.Image = global::MXreport.Properties.Resources.Import;
            this.toolStripMenuItem17.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripMenuItem17.MergeIndex = 9;
            this.toolStripMenuItem17.Name = "toolStripMenuItem17";
            this.toolStripMenuItem17.Size = new System.Drawing.Size(194, 22);
            this.toolStripMenuItem17.Text = "&Import Template(s)...";
            // 
            // tsmiTemplate
            // 
            this.tsmiTemplate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiGenerateReport});
            this.tsmiTemplate.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.tsmiTemplate.MergeIndex = 1;
            this.tsmiTemplate.Name = "tsmiTemplate";
            this.tsmiTemplate.Size = new System.Drawing.Size(54, 14);
            this.tsmiTemplate.Text = "&Report";
            // 
            // tsmiGenerateReport
            // 
            this.Actions.SetAction(this.tsmiGenerateReport, this.actRunReport);
            this.tsmiGenerateReport.Image = global::MXreport.Properties.Resources.Run;
            this.tsmiGenerateReport.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.tsmiGenerateReport.Name = "tsmiGenerateReport";
            this.tsmiGenerateReport.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.tsmiGenerateReport.Size = new System.Drawing.Size(183, 22);
            this.tsmiGenerateReport.Text = "R&un Report...";
            // 
            // toolbar
            // 
            this.toolbar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolbar.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNewTemplate,
            this.tsbEditTemplate,
            this.tsbDeleteTemplate,
            this.tsbCloneTemplate,
            this.toolStripSeparator2,
            this.tsbGenerateReport});
            this.toolbar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolbar.Location = new System.Drawing.Point(0, 323);
            this.toolbar.Name = "toolbar";
            this.toolbar.Size = new System.Drawing.Size(668, 18);
            this.toolbar.TabIndex = 20;
            this.toolbar.Text = "toolStrip1";
            this.toolbar.Visible = false;
            // 
            // tsbNewTemplate
            // 
            this.Actions.SetAction(this.tsbNewTemplate, this.actNew);
            this.tsbNewTemplate.Image = global::MXreport.Properties.Resources.New;
            this.tsbNewTemplate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbNewTemplate.Name = "tsbNewTemplate";
            this.tsbNewTemplate.Size = new System.Drawing.Size(68, 28);
            this.tsbNewTemplate.Text = "&New...";
            this.tsbNewTemplate.ToolTipText = "Create new template";
            // 
            // tsbEditTemplate
            // 
            this.Actions.SetAction(this.tsbEditTemplate, this.actEdit);
            this.tsbEditTemplate.Image = global::MXreport.Properties.Resources.Edit;
            this.tsbEditTemplate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbEditTemplate.Name = "tsbEditTemplate";
            this.tsbEditTemplate.Size = new System.Drawing.Size(64, 28);
            this.tsbEditTemplate.Text = "&Edit...";
            this.tsbEditTemplate.ToolTipText = "Edit selected template";
            // 
            // tsbDeleteTemplate
            // 
            this.Actions.SetAction(this.tsbDeleteTemplate, this.actRemove);
            this.tsbDeleteTemplate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDeleteTemplate.Image = global::MXreport.Properties.Resources.Delete;
            this.tsbDeleteTemplate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDeleteTemplate.Name = "tsbDeleteTemplate";
            this.tsbDeleteTemplate.Size = new System.Drawing.Size(28, 28);
            this.tsbDeleteTemplate.Text = "&Remove";
            this.tsbDeleteTemplate.ToolTipText = "Remove selected item(s)";
            // 
            // tsbCloneTemplate
            // 
            this.Actions.SetAction(this.tsbCloneTemplate, this.actClone);
            this.tsbCloneTemplate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCloneTemplate.Image = global::MXreport.Properties.Resources.ReportClone;
            this.tsbCloneTemplate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCloneTemplate.Name = "tsbCloneTemplate";
            this.tsbCloneTemplate.Size = new System.Drawing.Size(28, 28);
            this.tsbCloneTemplate.Text = "&Clone Template";
            this.tsbCloneTemplate.ToolTipText = "Clone selected template";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
            // 
            // tsbGenerateReport
            // 
            this.Actions.SetAction(this.tsbGenerateReport, this.actRunReport);
            this.tsbGenerateReport.Image = global::MXreport.Properties.Resources.Run;
            this.tsbGenerateReport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbGenerateReport.Name = "tsbGenerateReport";
            this.tsbGenerateReport.Size = new System.Drawing.Size(103, 28);
            this.tsbGenerateReport.Text = "R&un Report...";
            this.tsbGenerateReport.ToolTipText = "Run selected report";
            // 
            // Actions
            // 
            this.Actions.Actions.Add(this.actNew);
            this.Actions.Actions.Add(this.actEdit);
            this.Actions.Actions.Add(this.actRemove);
            this.Actions.Actions.Add(this.actClone);
            this.Actions.Actions.Add(this.actImport);
            this.Actions.Actions.Add(this.actExport);
            this.Actions.Actions.Add(this.actRunReport);
            this.Actions.Actions.Add(this.actRename);
            this.Actions.Actions.Add(this.actAddFolder);
            this.Actions.Actions.Add(this.actShowReportInfo);
            this.Actions.ContainerControl = this;
            // 
            // actRunReport
            // 
            this.actRunReport.Image = global::MXreport.Properties.Resources.Run;
            this.actRunReport.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.actRunReport.Text = "R&un Report...";
            this.actRunReport.ToolTipText = "Run selected report";
            this.actRunReport.Execute += new System.EventHandler(this.actRunReport_Execute);
            // 
            // actNew
            // 
            this.actNew.Image = global::MXreport.Properties.Resources.New;
            this.actNew.ShortcutKeys = System.Windows.Forms.Keys.Insert;
            this.actNew.Text = "&New Template...";
            this.actNew.ToolTipText = "New report";
            this.actNew.Execute += new System.EventHandler(this.actNew_Execute);
            // 
            // actEdit
            // 
            this.actEdit.Image = global::MXreport.Properties.Resources.Edit;
            this.actEdit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.actEdit.Text = "&Edit Template...";
            this.actEdit.ToolTipText = "Edit selected report";
            this.actEdit.Execute += new System.EventHandler(this.actEdit_Execute);
            // 
            // actRemove
            // 
            this.actRemove.Image = global::MXreport.Properties.Resources.Delete;
            this.actRemove.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Delete)));
            this.actRemove.Text = "&Remove";
            this.actRemove.ToolTipText = "Remove selected item(s)";
            this.actRemove.Execute += new System.EventHandler(this.actRemove_Execute);
            // 
            // actClone
            // 
            this.actClone.Image = global::MXreport.Properties.Resources.ReportClone;
            this.actClone.Text = "&Clone Template";
            this.actClone.ToolTipText = "Clone selected report";
            this.actClone.Execute += new System.EventHandler(this.actClone_Execute);
            // 
            // actRename
            // 
            this.actRename.Image = global::MXreport.Properties.Resources.Rename;
            this.actRename.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.actRename.Text = "Ren&ame";
            this.actRename.ToolTipText = "Rename selected item";
            this.actRename.Execute += new System.EventHandler(this.actRename_Execute);
            // 
            // actAddFolder
            // 
            this.actAddFolder.Text = "Add folder";
            this.actAddFolder.ToolTipText = "Add new folder";
            this.actAddFolder.Execute += new System.EventHandler(this.actAddFolder_Execute);
            // 
            // actImport
            // 
            this.actImport.Image = global::MXreport.Properties.Resources.Import;
            this.actImport.Text = "&Import Template(s)...";
            this.actImport.ToolTipText = "Import reports from the file";
            this.actImport.Execute += new System.EventHandler(this.actImport_Execute);
            // 
            // actExport
            // 
            this.actExport.Image = global::MXreport.Properties.Resources.Export;
            this.actExport.Text = "E&xport Template(s)...";
            this.actExport.ToolTipText = "Export selected reports";
            this.actExport.Execute += new System.EventHandler(this.actExport_Execute);
            // 
            // actShowReportInfo
            // 
            this.actShowReportInfo.Text = "Show Template In&fo";
            this.actShowReportInfo.Execute += new System.EventHandler(this.actShowReportInfo_Execute);
            // 
            // sfdExport
            // 
            this.sfdExport.DefaultExt = "mxrp";
            this.sfdExport.Filter = "MX Report Package|*.mxrp";
            this.sfdExport.RestoreDirectory = true;
            this.sfdExport.Title = "Export Reports";
            // 
            // ofdImport
            // 
            this.ofdImport.DefaultExt = "mxrp";
            this.ofdImport.Filter = "MX Report Package|*.mxrp";
            this.ofdImport.ShowReadOnly = true;
            // 
            // timerShowNodeToolTip
            // 
            this.timerShowNodeToolTip.Interval = 1200;
            this.timerShowNodeToolTip.Tick += new System.EventHandler(this.timerShowNodeToolTip_Tick);
            // 
            // FileWatcher
            // 
            this.FileWatcher.EnableRaisingEvents = true;
            this.FileWatcher.Filter = "*.zrt";
            this.FileWatcher.IncludeSubdirectories = true;
            this.FileWatcher.SynchronizingObject = this;
            this.FileWatcher.Created += new System.IO.FileSystemEventHandler(this.FileWatcher_Created);
            // 
            // actAddSubFolder
            // 
            this.actAddSubFolder.Execute += new System.EventHandler(this.actAddFolder_Execute);
            // 
            // ReportManagerForm
            // 
            this.AllowEndUserDocking = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(668, 371);
            this.CloseButton = false;
            this.CloseButtonVisible = false;
            this.Controls.Add(this.mainMenu);
            this.Controls.Add(this.toolbar);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.DockAreas = Cyronex.UI.Docking.DockAreas.Document;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "ReportManagerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report Manager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ReportManagerForm_FormClosing);
            this.Shown += new System.EventHandler(this.ReportManagerForm_Shown);
            this.panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.cmsTemplateTree.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.toolbar.ResumeLayout(false);
            this.toolbar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Actions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FileWatcher)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button btnRunReport;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ImageList images;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.MenuStrip mainMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmiTemplate;
        private System.Windows.Forms.ToolStripMenuItem tsmiGenerateReport;
        private System.Windows.Forms.ToolStrip toolbar;
        private System.Windows.Forms.ToolStripButton tsbNewTemplate;
        private System.Windows.Forms.ToolStripButton tsbDeleteTemplate;
        private System.Windows.Forms.ToolStripButton tsbEditTemplate;
        private System.Windows.Forms.ToolStripButton tsbCloneTemplate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsbGenerateReport;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.ContextMenuStrip cmsTemplateTree;
        private Cyronex.UI.Actions.ActionList Actions;
        private Cyronex.UI.Actions.Action actNew;
        private Cyronex.UI.Actions.Action actEdit;
        private Cyronex.UI.Actions.Action actRemove;
        private Cyronex.UI.Actions.Action actClone;
        private Cyronex.UI.Actions.Action actImport;
        private Cyronex.UI.Actions.Action actExport;
        private Cyronex.UI.Actions.Action actRunReport;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11;
        private Cyronex.UI.Actions.Action actRename;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem12;
        private Cyronex.UI.ZTreeView tvTemplates;
        private Cyronex.UI.Actions.Action actAddFolder;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.SaveFileDialog sfdExport;
        private System.Windows.Forms.OpenFileDialog ofdImport;
        public Cyronex.UI.Docking.DockPanel reportsDock;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem18;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem17;
        private Cyronex.UI.Actions.Action actShowReportInfo;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.Timer timerShowNodeToolTip;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem tsmiRename;
        private System.Windows.Forms.ToolStripMenuItem tsmiCloneReport;
        private System.Windows.Forms.ToolStripMenuItem tsmiRemoveTemplate;
        private System.Windows.Forms.ToolStripMenuItem tsmiEditTemplate;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewTemplate;
        private System.IO.FileSystemWatcher FileWatcher;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem tsmiScheduler;
        private System.Windows.Forms.ToolStripMenuItem openSchedulerItem;
        private System.Windows.Forms.ToolStripMenuItem dynamicToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem14;
        private Cyronex.UI.Actions.Action actAddSubFolder;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddFolder;
    }
}
