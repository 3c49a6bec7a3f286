/*
 * Shows the report templates as a tree rebuilt from the reports folder on disk, and ties each tree
 * action to file and folder operations. LoadTemplateList clears and refills the tree, resyncs the
 * report store, selects a node and recomputes which actions are enabled; each selection change
 * then loads the chosen template and recomputes them again. Rename, drag-and-drop, remove, clone,
 * new and import change the disk first, then the tree nodes, then the report store
 * (GD.Instance.ReportsDb) and, for moves and renames, the scheduler config through UpdateReportDb.
 * A timer driven by mouse movement pops up a report-info window, and a file watcher adds nodes for
 * .zrt files created later. The DEBUG define keeps this file's Debug.Assert calls compiled in
 * every build.
 */
#define DEBUG
using System;
using System.ServiceProcess;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MXreport.Types;
using Cyronex.ReportBuilder;
using Cyronex.Utils;
using Cyronex.Utils.Logger;
using Cyronex.FRUtils;
using Cyronex.UI;
using Cyronex.UI.Docking;
using Cyronex.UI.Dialogs.MessageBoxEx;
using MXreport.Properties;
using Cyronex.UI.Dialogs;
using Cyronex.ReportBuilder.UI;
using Action = Cyronex.UI.Actions.Action;

namespace MXreport
{
    public partial class ReportManagerForm : DockContent, IToolStripForm
    {
        /// <summary>
        /// Template loaded from the selected report's file in AfterSelect. It is null when the
        /// selection is a folder or custom report, or when loading failed; actEdit returns early in
        /// that case.
        /// </summary>
        ReportTemplate selectedTemplate;
        /// <summary>
        /// Starts at (-1,-1) rather than (0,0), because Point.IsEmpty is true only for (0,0). So
        /// the very first hover move arms the tooltip timer.
        /// </summary>
        Point lastMouseLocation = new Point(-1, -1);
        Point treeviewClickLocation;     // for calculating drag offset
        /// <summary>
        /// Info window currently on screen, or null; HideToolTipForm disposes it and clears this
        /// field.
        /// </summary>
        ReportInfoForm toolTipForm;
        /// <summary>
        /// Node text saved in BeforeLabelEdit, put back when a new name is rejected as too long.
        /// </summary>
        string labelbackup;

        public ReportManagerForm()
        {
            // The tree is filled before the watcher gets its path, so files already present come
            // from the load and not from Created events.
            InitializeComponent();

            LoadTemplateList();

            FileWatcher.Path = GlobalConstants.RootReportsPath;
        }


        public ToolStrip MainToolStrip()
        {
            // Returns the toolbar, which the designer leaves hidden in this form's own layout.
            return toolbar;
        }

        /// <summary>
        /// Rebuilds the whole tree from disk. The default empty name selects the first top-level
        /// node. BeginUpdate is paired with EndUpdate in the finally block so the tree repaints
        /// again even if building throws.
        /// </summary>
        public void LoadTemplateList(string selectNodeName = "")
        {
            long start = Logger.StartBlock();
            tvTemplates.BeginUpdate();
            try
            {
                // CreateNodesRecurs adds to the collection, so the old nodes must go first or
                // every item would appear twice.
                tvTemplates.Nodes.Clear();

                ReportNodeInfo.CreateNodesRecurs(tvTemplates.Nodes, GlobalConstants.RootReportsPath);
                GD.Instance.ResyncReportDb();
                tvTemplates.ExpandAll();

                // The rebuild discards the old node objects, so the caller's selection can only be
                // restored by name.
                this.SelectNode(selectNodeName);

                EnDisableControls();
            }
            finally
            {
                tvTemplates.EndUpdate();
                Logger.DoneBlock(start);
            }
        }

        // Select specified tree node. Since the same name can be more than one place in the node tree,
        // the caller will most likely want to keep the node he creates. If no name was specified or 
        // there is no node with that name, select the first node.
        void SelectNode(string selectNodeName)
        {
            if (string.IsNullOrEmpty(selectNodeName))
            {
                if (tvTemplates.Nodes.Count > 0)
                {
                    tvTemplates.SelectedNode = tvTemplates.Nodes[0];
                }
            }
            else
            {
                // Search by name in the tree
                var nodes = tvTemplates.Nodes.Find(selectNodeName, true);
                // Find matches each node's Name key (not its Text) at every level, and the first
                // hit in tree order wins. A name that exists in two folders therefore selects the
                // earlier one.
                if (nodes.Count() > 0)
                {
                    tvTemplates.SelectedNode = nodes[0];
                }
                else if (tvTemplates.Nodes.Count > 0)
                {
                    tvTemplates.SelectedNode = tvTemplates.Nodes[0];
                }
            }

            // A match may sit in a collapsed branch or off screen; EnsureVisible expands its
            // parents and scrolls to it.
            if (tvTemplates.SelectedNode != null && !tvTemplates.SelectedNode.IsVisible)
            {
                tvTemplates.SelectedNode.EnsureVisible();
            }
        }

        /// <summary>
        /// A null node leaves the selection as it was. Removal passes the parent of the removed
        /// items here, and that parent is null for top-level items.
        /// </summary>
        void SelectNode(TreeNode node)
        {
            if (node != null)
            {
                tvTemplates.SelectedNode = node;
                if (!node.IsVisible)
                    node.EnsureVisible();
            }
        }

        ReportNodeInfo SelectedNodeInfo
        {
            // Resolves the node's info again on every read; null when nothing is selected.
            get
            {
                if (SelectedNode != null)
                    return ReportNodeInfo.ByNode(SelectedNode);
                else
                    return null;
            }
        }

        ReportNodeAttributes SelectedNodeAttributes
        {
            // Gives Undefined when nothing is selected instead of dereferencing a null info.
            get
            {
                if (SelectedNode != null)
                    return SelectedNodeInfo.Attrs;
                else
                    return ReportNodeAttributes.Undefined;
            }
        }

        /// <summary>
        /// A node is removable only if neither it nor any descendant carries the ReadOnly flag. The
        /// depth-first walk stops at the first read-only item, so a folder holding one read-only
        /// report cannot be removed.
        /// </summary>
        bool CanRemoveRecurs(TreeNode node)
        {
            if ((ReportNodeInfo.ByNode(node).Attrs & ReportNodeAttributes.ReadOnly) > 0)
                return false;
            foreach (TreeNode cnode in node.Nodes)
            {
                if (!this.CanRemoveRecurs(cnode))
                    return false;
            }

            return true;
        }

        bool CanRemoveSelected()
        {
            // An empty selection disables Remove; otherwise every selected node must pass the
            // recursive check.
            if (tvTemplates.SelectedNodes.Count == 0) return false;
            foreach (TreeNode node in tvTemplates.SelectedNodes)
            {
                if (!CanRemoveRecurs(node))
                    return false;
            }
            return true;
        }

        bool CanExportSelected()
        {
            // Export needs at least one writable report at or below the selection. A folder
            // holding only read-only reports, or none at all, gives false.
            return this.GetSelectedFiles(false).Count > 0;
        }

        TreeNode SelectedNode
        {
            get { return tvTemplates.SelectedNode; }
        }

        /// <summary>
        /// Recomputes every action's enabled state from the current selection. It runs after a
        /// load, a selection change and a removal.
        /// </summary>
        void EnDisableControls()
        {
            actNew.Enabled = true;
            // Edit works for both .zrt and custom reports, but not on read-only nodes.
            actEdit.Enabled = (IsReportSelected || IsCustomReportSelected) & !IsReadOnlyNode;
            actRemove.Enabled = this.CanRemoveSelected();
            actRename.Enabled = !IsReadOnlyNode;
            actRunReport.Enabled = IsReportSelected || IsCustomReportSelected;
            actClone.Enabled = IsReportSelected;
            actShowReportInfo.Enabled = IsReportSelected;
            // Scheduling counts read-only reports too, unlike export.
            tsmiScheduler.Enabled = GetSelectedFiles(true).Count > 0;
            actImport.Enabled = true;
            actExport.Enabled = this.CanExportSelected();
            actAddFolder.Enabled = (uint)SelectedNodeAttributes != 0;
        }

        ReportTemplate SelectedTemplate
        {
            get { return selectedTemplate; }
            set { selectedTemplate = value; }
        }

        /// <summary>
        /// Loads the template from disk on every selection of a report, and first stops any pending
        /// info popup. Folders and custom reports leave the template null.
        /// </summary>
        void tvTemplates_AfterSelect(object sender, TreeViewEventArgs e)
        {
            timerShowNodeToolTip.Enabled = false;
            if (tvTemplates.SelectedNode != null && IsReportSelected)
            {
                try
                {
                    SelectedTemplate = ReportTemplate.CreateFromFile(SelectedNodeInfo.FullPath, GD.Instance.Schema);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    MessageBox.Show(
                        "Can not load report from file: " + Environment.NewLine +
                        SelectedNodeInfo.FullPath + Environment.NewLine + Environment.NewLine +
                        ex.Message,
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    SelectedTemplate = null;
                }
            }
            else
            {
                SelectedTemplate = null;
            }

            EnDisableControls();
        }

        void ReportManagerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close started by the user is cancelled so the docked manager stays open. The
            // splitter position is still saved on every closing attempt, whatever its reason.
            if (e.CloseReason == CloseReason.UserClosing)
                e.Cancel = true;
            GD.Instance.AppSettings.ManagerSplitterDistance = splitContainer1.SplitterDistance;
        }

        /// <summary>
        /// Maps the selected node back to a disk folder by appending the tree path to
        /// ApplicationDataPath. A folder yields itself; a report yields its parent. For a report
        /// node whose tree path is Reports\Sales\Daily the result ends in Reports\Sales. With
        /// nothing selected, ApplicationDataPath itself is returned.
        /// </summary>
        public string SelectedNodeDirectory
        {
            get
            {
                string path = GlobalConstants.ApplicationDataPath;

                if (tvTemplates.SelectedNode != null)
                {
                    if (IsFolderSelected)
                    {
                        path += tvTemplates.SelectedNode.FullPath;
                    }
                    else
                    {
                        path += Path.GetDirectoryName(tvTemplates.SelectedNode.FullPath);
                    }
                }

                return path;
            }
        }

        /// <summary>
        /// Runs the create dialog and, on OK, registers the new template's path in the report store
        /// and saves it. It then adds a tree node and opens the new template in an editor docked in
        /// the same panel.
        /// </summary>
        void actNew_Execute(object sender, EventArgs e)
        {
            Logger.Log();

            CreateTemplateForm ctf = new CreateTemplateForm();

            ctf.DefaultPath = this.SelectedNodeDirectory;
            if (ctf.ShowDialog(this) != DialogResult.OK)
                return;

            GD.Instance.ReportsDb.Add(ctf.ReportTemplate.CurrentPath);
            GD.Instance.ReportsDb.Save();
            TreeNode newNode = ReportNodeInfo.CreateTreeNode(ctf.ReportTemplate.Name, ReportNodeAttributes.Report);

            TreeNode selectedNode = null;
            // A selected folder receives the node. A selected report gets a sibling, and a
            // top-level report has no parent, so the node goes to the top level.
            if (tvTemplates.SelectedNode != null)
                selectedNode = IsFolderSelected ? tvTemplates.SelectedNode : tvTemplates.SelectedNode.Parent;

            if (selectedNode != null)
                selectedNode.Nodes.Add(newNode);
            else
                tvTemplates.Nodes.Add(newNode);
            tvTemplates.SelectedNode = newNode;

            //show edit form
            EditReportForm edf = new EditReportForm();

            Logger.Info("New template added: " + ctf.ReportTemplate.CurrentPath);
            edf.Template = ctf.ReportTemplate;
            edf.Show(this.DockPanel);

        }

        /// <summary>
        /// Searches the MDI children of the first open form for an editor whose template path
        /// equals fullpath exactly (an ordinal, case-sensitive string compare). Returns null if no
        /// editor matches.
        /// </summary>
        static internal EditReportForm GetReportEditingForm(string fullpath)
        {
            foreach (Form childForm in Application.OpenForms[0].MdiChildren)
            {
                if (childForm is EditReportForm && (childForm as EditReportForm).Template.CurrentPath == fullpath)
                {
                    return (EditReportForm)childForm;
                }
            }
            return null;
        }

        /// <summary>
        /// Custom reports open in the UIBuilder editor, using the configured time zone and the
        /// MySQL connection string. Ordinary reports need the template that AfterSelect loaded.
        /// </summary>
        void actEdit_Execute(object sender, EventArgs e)
        {
            if (IsCustomReportSelected)
            {
                UIBuilder builder = new UIBuilder(GD.Instance.AppSettings.TimeZone, GD.Instance.ConnectionManager.MxConnection.GetMySqlConnectionString(false, false));
                builder.EditReport(SelectedNodeInfo.FullPath, null, GD.Instance.ConnectionManager.GetCustomReportFactory);
            }
            else
            {
                if (selectedTemplate == null)
                    return;
                // The lookup and the reload below both go through this path, taken from the
                // selected node.
                selectedTemplate.CurrentPath = SelectedNodeInfo.FullPath;            

                //if this report is already open, here is the check
                EditReportForm found_one = GetReportEditingForm(SelectedNodeInfo.FullPath);
                // A report already open for editing is brought to the front rather than opened a
                // second time.
                if (found_one != null)
                {
                    found_one.Activate();
                    return;
                }

                //therefore if not open, load and start
                ReportTemplate tpl = ReportTemplate.CreateFromFile(selectedTemplate.CurrentPath, GD.Instance.Schema);
                // Reports whose type is not visible under the current license are refused before
                // any editor is created.
                if (!tpl.ReportType.IsVisible())
                {
                    MessageBox.Show("You do not have license to run this type of report.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                EditReportForm edf = new EditReportForm();
                edf.Template = tpl;
                edf.Show(this.DockPanel);
            }
        }

        private TreeNode RootNode
        {
            // First top-level node, or null for an empty tree; FileWatcher_Created falls back to
            // it.
            get { return tvTemplates.Nodes.Count == 0 ? null : tvTemplates.Nodes[0]; }
        }

        void actRename_Execute(object sender, EventArgs e)
        {
            // Only starts in-place editing; the actual rename happens in AfterLabelEdit.
            tvTemplates.SelectedNode.BeginEdit();
        }

        bool IsFolderSelected
        {
            get
            {
                return (SelectedNodeInfo == null ? false : SelectedNodeInfo.IsFolder());
            }
        }

        bool IsReportSelected
        {
            get
            {
                return (SelectedNodeInfo == null ? false : SelectedNodeInfo.IsReport());
            }
        }

        bool IsCustomReportSelected
        {
            get
            {
                return (SelectedNodeInfo == null ? false : SelectedNodeInfo.IsCustomReport());
            }
        }

        bool IsReadOnlyNode
        {
            // Nothing selected counts as read-only, which keeps Edit and Rename disabled with an
            // empty selection.
            get { return (SelectedNodeInfo == null ? true : SelectedNodeInfo.ReadOnly()); }
        }

        void tvTemplates_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // The label is null when the edit was cancelled or left unchanged, and an identical
            // name needs no work.
            if (String.IsNullOrEmpty(e.Label)) return;
            if (e.Label == e.Node.Text) return;

            //check label length
            var root_dir = System.IO.Path.GetDirectoryName(SelectedNodeInfo.FullPath);

            int root_dir_length  = root_dir.Length;
            int file_name_length = e.Label.Length;

            // Directory length plus new name length must not exceed 250. With a 200-character
            // directory, a 60-character name gives 260, so it is refused and the message allows
            // 50.
            if(root_dir_length+ file_name_length > 250)
            {
                e.Node.Text = labelbackup;
                e.CancelEdit = true;
                // route name length failure
                MessageBox.Show("Length of the report name (" + file_name_length.ToString() + " symbols) is bigger than possible ( " + (250-root_dir_length).ToString() + " symbols)");
                Refresh();
                return;
            }

            var srcPath = SelectedNodeInfo.FullPath;
            string destFullPath = string.Empty;

            // A folder is renamed as a sibling path under the same parent, and an existing folder
            // with that name blocks it.
            if (IsFolderSelected)
            {
                destFullPath = Path.GetDirectoryName(SelectedNodeInfo.FullPath) + "\\" + e.Label;
                if (Directory.Exists(destFullPath))
                {
                    MessageBox.Show("Folder with that name already exists. Please try another one.", "Renaming", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.CancelEdit = true;
                    return;
                }
                Directory.Move(srcPath, destFullPath);
            }

            if (IsReportSelected || IsCustomReportSelected)
            {
                // The extension is chosen by report type (.zrt or .frx), and the whole name goes
                // through MakeValidFileName before the file is moved.
                destFullPath = Path.GetDirectoryName(srcPath) + "\\" + (e.Label + (IsReportSelected ? ".zrt" : ".frx")).MakeValidFileName();
                if (File.Exists(destFullPath))
                {
                    MessageBox.Show("Report with that name already exists. Please try another one.", "Renaming", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.CancelEdit = true;
                    return;
                }
                Directory.Move(srcPath, destFullPath);
                // The node text has not changed yet, so SelectedNodeInfo still yields the old path
                // for this lookup. Any open editor and the cached template are then pointed at the
                // new file.
                EditReportForm edf = GetReportEditingForm(SelectedNodeInfo.FullPath);
                if (edf != null)
                {
                    edf.Template.CurrentPath = destFullPath;
                }
                if (SelectedTemplate != null)
                {
                    SelectedTemplate.CurrentPath = destFullPath;
                }

                if (e.Node.Text != e.Label)
                    e.Node.Text = e.Label.MakeValidFileName();
            }

            // When neither branch set a destination, destFullPath stays empty and UpdateReportDb
            // skips the store update.
            UpdateReportDb(srcPath, destFullPath);
        }

        private void UpdateReportDb(string oldPath, string newPath)
        {
            // Update ReportDb
            Logger.Info($"Update template file location from {oldPath} to {newPath}");
            if (!string.IsNullOrEmpty(newPath))
            {
                // The paths, built with "\\", are compared in the store's form (Path.GetFullPath's);
                // the tasks keep the manager's form.
                string oldFullPath = Path.GetFullPath(oldPath), newFullPath = Path.GetFullPath(newPath);
                // With old X\Sales and new X\Q3, a stored X\Sales\Daily.zrt becomes
                // X\Q3\Daily.zrt.
                foreach (var item in GD.Instance.ReportsDb)
                {
                    // This is a prefix match, so renaming or moving a folder rewrites the stored
                    // path of every report beneath it; only the leading part is swapped. The match
                    // ignores case.
                    if (item.Path.StartsWith(oldFullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        item.Path = newFullPath + item.Path.Substring(oldFullPath.Length);
                    }
                }
                // The store is saved on every call, but the scheduler config is saved only when
                // UpdateReportPath reports that it changed something.
                GD.Instance.ReportsDb.Save();
                if (GD.Instance.SchedulerConfig.UpdateReportPath(oldPath, newPath))
                {
                    GD.Instance.SaveSchedulerConfig();
                }
            }
        }

        /// <summary>
        /// Logs the start and end of a run to the MX log, with the report name and a time span. An
        /// exception from the run is logged there and not rethrown.
        /// </summary>
        void actRunReport_Execute(object sender, EventArgs e)
        {
            DateTime now_start = DateTime.Now;

            string local_rep_name = this.SelectedNodeInfo.FullPath;

            // The name is taken after the last backslash and its last four characters are dropped.
            // Both .zrt and .frx are four characters, so ...\Daily.zrt gives Daily.
            int name_start = local_rep_name.LastIndexOf('\\') + 1;
            local_rep_name = local_rep_name.Substring(name_start);
            local_rep_name = local_rep_name.Substring(0, local_rep_name.Length - 4);

            string log_message = "MxReport UI started building the report - ";
            GD.Instance.ConnectionManager.sManager.MXreport2MX_log_mxreport(log_message + local_rep_name, "", 0);
            try
            {

                // .zrt reports run through RunReportForm; .frx custom reports run through
                // UIBuilder with the same connection settings Edit uses.
                if (IsReportSelected)
                {
                    RunReportForm.RunReport(SelectedNodeInfo.FullPath, this.DockPanel);
                }
                else if (IsCustomReportSelected)
                {
                    UIBuilder rbuilder = new UIBuilder(GD.Instance.AppSettings.TimeZone, GD.Instance.ConnectionManager.MxConnection.GetMySqlConnectionString(false, false));
                    rbuilder.RunReport(SelectedNodeInfo.FullPath, this.DockPanel, GD.Instance.ConnectionManager.GetCustomReportFactory);
                }
            }
            catch (Exception ex)
            {
                GD.Instance.ConnectionManager.sManager.MXreport2MX_log_mxreport("Error - " + ex.Message + " " + local_rep_name, "", 0);
            }

            log_message = "MxReport UI finished building the report - ";
            DateTime now_end = DateTime.Now;
            TimeSpan difference = now_start - now_end;
            GD.Instance.ConnectionManager.sManager.MXreport2MX_log_mxreport(log_message + local_rep_name, difference.ToString("mm':'ss':'ff"), 0);
        }

        /// <summary>
        /// Returns the index of the last child whose attributes equal Folder exactly, or -1 when
        /// there is none. Children [Folder, Folder, Report] give 1, so a new folder goes in at 2,
        /// after the folders and before the reports.
        /// </summary>
        int GetLastFolderIndex(TreeNode node)
        {
            var lastIndex = -1;
            foreach (TreeNode n in node.Nodes)
            {
                if (ReportNodeInfo.ByNode(n).Attrs == ReportNodeAttributes.Folder)
                    lastIndex = n.Index;
            }
            return lastIndex;
        }

        /// <summary>
        /// subFolder true creates the folder inside the selected node; false creates it beside the
        /// selection, in the parent's node and directory.
        /// </summary>
        void AddNewFolder(bool subFolder)
        {
            Logger.Log();
            var curNode = subFolder ? tvTemplates.SelectedNode : tvTemplates.SelectedNode.Parent;
            var caption = subFolder ? "Add new subfolder" : "Add new folder";
            var curPath = SelectedNodeDirectory;
            // SelectedNodeDirectory returns a selected folder itself, so a sibling folder needs to
            // go up one level.
            if (!subFolder && SelectedNodeAttributes == ReportNodeAttributes.Folder)
                curPath = Path.GetDirectoryName(curPath);
            curPath += "\\";

            string defName = "New Folder";
            int idx = 0;
            // Picks the first free default name. If New Folder and New Folder (1) exist, the loop
            // offers New Folder (2).
            while (Directory.Exists(curPath + defName))
                defName = string.Format("New Folder ({0})", ++idx);

            var folderName = InputBox.Show(caption, "New folder name:", defName,
                delegate (string value)
                {
                    // The validator keeps the input box open while the typed name already exists;
                    // a null result means the user cancelled.
                    if (Directory.Exists(curPath + value))
                    {
                        MessageBox.Show("Folder already exists. Please try another one.", caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    return true;
                }
            );
            if (folderName == null)
                return;

            var newFolder = curPath + folderName;
            Logger.Info("New folder: " + newFolder);
            Directory.CreateDirectory(newFolder);
            // The folder is created on disk first, then its node is placed after the existing
            // folders.
            curNode.Nodes.Insert(GetLastFolderIndex(curNode) + 1, ReportNodeInfo.CreateTreeNode(folderName, ReportNodeAttributes.Folder));
            Logger.Info("New folder successefully created");
        }

        private void actAddFolder_Execute(object sender, EventArgs e)
        {
            // A selected folder gets a subfolder inside it; a selected report gets a new folder
            // beside it.
            this.AddNewFolder(this.IsFolderSelected);
        }

        private void actAddSubFolder_Execute(object sender, EventArgs e)
        {
            this.AddNewFolder(true);
        }

        /// <summary>
        /// After confirmation, folders are deleted recursively first, then report files along with
        /// their store entries. The store is saved once, and only then are the tree nodes removed.
        /// </summary>
        void actRemove_Execute(object sender, EventArgs e)
        {
            // Do not remove while a label is being edited
            if (tvTemplates.SelectedNode != null && tvTemplates.SelectedNode.IsEditing)
                return;

            if (MessageBox.Show("Remove selected items permanently?", "Removing items", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;

            // remove folders
            foreach (var foldername in tvTemplates.SelectedNodes.Where(n => ReportNodeInfo.ByNode(n).IsFolder()).Select(n => ReportNodeInfo.ByNode(n).FullPath))
            {
                Logger.Info("Removing Directory: " + foldername);
                if (Directory.Exists(foldername))
                    Directory.Delete(foldername, true);
            }

            // remove reports
            foreach (var filename in tvTemplates.SelectedNodes.Where(n => ReportNodeInfo.ByNode(n).IsReport() || ReportNodeInfo.ByNode(n).IsCustomReport()).Select(n => ReportNodeInfo.ByNode(n).FullPath))
            {
                // A report inside a folder deleted just above no longer exists on disk, but its
                // store entry is still deleted.
                if (File.Exists(filename))
                {
                    Logger.Info("Removing File: " + filename);
                    File.Delete(filename);
                }
                GD.Instance.ReportsDb.Delete(filename);
            }
            GD.Instance.ReportsDb.Save();

            // The parent of the first selected node is remembered before removal, so it can be
            // selected afterwards.
            TreeNode parentNode = tvTemplates.SelectedNodes.Count > 0 ? tvTemplates.SelectedNodes[0].Parent : null;

            // A copy is walked, as removing a selected node changes the selection.
            foreach (var node in tvTemplates.SelectedNodes.ToArray())
            {
                // Each node is looked up again by its Tag, and the removal is skipped when the
                // lookup returns null.
                var node0 = tvTemplates.Nodes.NodeByTag(node.Tag);
                // Remove on the node itself takes it out of whichever folder holds it.
                if (node0 != null)
                    node0.Remove();
            }
            SelectNode(parentNode);
            EnDisableControls();
        }

        private void tvTemplates_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Left-button press point, used as the origin for the drag threshold.
                treeviewClickLocation = e.Location;
            }
        }


        /// <summary>
        /// With the left button held, moving more than half the system drag size from the press
        /// point starts a drag. A 4x4 drag size means more than 2 pixels on either axis.
        /// </summary>
        private void tvTemplates_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Size dragSize = SystemInformation.DragSize;

                if (Math.Abs(e.X - treeviewClickLocation.X) > dragSize.Width / 2
                    || Math.Abs(e.Y - treeviewClickLocation.Y) > dragSize.Height / 2)
                {
                    List<TreeNode> draggedNodes = new List<TreeNode>();
                    {  // select nodes that can be moved
                        // Read-only nodes never move, even when selected.
                        var movingNodes = tvTemplates.SelectedNodes.Where(n => !ReportNodeInfo.ByNode(n).ReadOnly());
                        draggedNodes.AddRange(movingNodes);
                    }

                    // remove child nodes if parents also are selected
                    var extra_nodes = new List<TreeNode>();
                    // A node is dropped from the list when any ancestor is also being dragged,
                    // since it moves with that ancestor.
                    foreach (var node in draggedNodes)
                    {
                        for (var n = node.Parent; n != null; n = n.Parent)
                        {
                            if (draggedNodes.Contains(n))
                            {
                                extra_nodes.Add(node);
                                break;
                            }
                        }
                    }
                    foreach (var node in extra_nodes)  draggedNodes.Remove(node);

                    if (draggedNodes.Count > 0)
                    {
                        // The payload is the List<TreeNode> itself; DragOver and DragDrop read it
                        // back by that type.
                        DoDragDrop(draggedNodes, DragDropEffects.Move);
                    }
                }
            }
            else
            {
                // Without a button held, any move hides the popup and restarts the 1200 ms timer,
                // so the popup appears only after the mouse rests. After MouseLeave the location
                // is (0,0), so the first move back only records the position.
                HideToolTipForm();
                if (!e.Location.Equals(lastMouseLocation))
                {
                    timerShowNodeToolTip.Enabled = false;
                    if (!lastMouseLocation.IsEmpty)
                        timerShowNodeToolTip.Enabled = true;
                    lastMouseLocation = e.Location;
                }
            }
        }

        private void tvTemplates_DragOver(object sender, DragEventArgs e)
        {
            // Move is allowed only over folder nodes; elsewhere the effect stays at its default
            // and the drop is refused.
            if (e.Data.GetData(typeof(List<TreeNode>)) != null)
            {
                Point point = tvTemplates.PointToClient(new Point(e.X, e.Y));
                TreeNode node = tvTemplates.GetNodeAt(point);
                if (node != null && ReportNodeInfo.ByNode(node).IsFolder())
                    e.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Moves each dragged item into the folder under the drop point on disk, updates the store
        /// and scheduler, then reparents the node.
        /// </summary>
        private void tvTemplates_DragDrop(object sender, DragEventArgs e)
        {
            Point pt = tvTemplates.PointToClient(new Point(e.X, e.Y));
            TreeNode destinationNode = tvTemplates.GetNodeAt(pt);
            if (destinationNode == null)
                return;
            List<TreeNode> nodes = e.Data.GetData(typeof(List<TreeNode>)) as List<TreeNode>;
            if (nodes != null)
            {
                // Clearing the named box drops any "apply to all" answer saved by an earlier drag.
                // Within this drop the box is reused, so a saved answer covers the later
                // conflicts.
                MessageBoxExManager.DeleteMessageBox("movereports_overwrite");
                foreach (var node in nodes)
                {
                    // An item cannot be moved into itself, below itself, or where it already is.
                    if (destinationNode == node.Parent || IsNodeOrDescendant(node, destinationNode))
                        continue;
                    var fullpath = ReportNodeInfo.ByNode(node).FullPath;
                    // The destination is the target folder's path plus the item's file name, so
                    // the name is kept.
                    var destPath = ReportNodeInfo.ByNode(destinationNode).FullPath + "\\" + System.IO.Path.GetFileName(fullpath);

                    if (File.Exists(destPath) || Directory.Exists(destPath))
                    {
                        MessageBoxEx msg = MessageBoxExManager.GetMessageBox("movereports_overwrite");
                        if (msg == null)
                        {
                            msg = MessageBoxExManager.CreateMessageBox("movereports_overwrite");
                            msg.Caption = "Import Reports";
                            msg.AddButton("Yes!", DialogResult.Yes);
                            msg.AddButton("No!", DialogResult.No);
                            msg.AddButton("Cancel", DialogResult.Cancel);
                            msg.Icon = MessageBoxExIcon.Question;
                            msg.SaveResponseText = "Apply to all conflicts";
                            msg.AllowSaveResponse = true;
                        }
                        msg.Text = string.Format("Report or folder with name '{0}' already exists. Overwrite?", Path.GetFileNameWithoutExtension(destPath));
                        var result = msg.Show();
                        switch (result)
                        {
                            case DialogResult.No:
                                continue;
                            case DialogResult.Cancel:
                                MessageBox.Show("Operation canceled by user", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            case DialogResult.Yes:
                                // delete existing first
                                if (File.Exists(destPath))
                                    File.Delete(destPath);
                                // A folder that holds the dragged item is not deleted to make room for it.
                                if (fullpath.StartsWith(destPath + "\\", StringComparison.OrdinalIgnoreCase))
                                    continue;
                                if (Directory.Exists(destPath))
                                    Directory.Delete(destPath, true);
                                // the destination already has a node with that name
                                Directory.Move(fullpath, destPath);
                                UpdateReportDb(fullpath, destPath);
                                node.Remove();
                                continue;
                            default:
                                Debug.Assert(false, "Unknown action");
                                break;
                        }
                    }
                    // Without a conflict the item is moved, its store paths rewritten, and its
                    // node moved under the target folder.
                    Directory.Move(fullpath, destPath);
                    UpdateReportDb(fullpath, destPath);
                    node.Remove();
                    destinationNode.Nodes.Add(node);
                }
            }
        }

        /// <summary>
        /// Walks up from candidate and returns true if it is node or lies inside it. Dragging
        /// folder A onto A\B returns true.
        /// </summary>
        private static bool IsNodeOrDescendant(TreeNode node, TreeNode candidate)
        {
            for (var n = candidate; n != null; n = n.Parent)
            {
                if (n == node)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a report package and writes each entry under ApplicationDataPath, asking before
        /// overwriting. The tree is then rebuilt so the new files appear.
        /// </summary>
        void actImport_Execute(object sender, EventArgs e)
        {
            if (ofdImport.ShowDialog() != DialogResult.OK)
                return;
            MXreport.TemplateElements.XmlFilePack filePack;
            SerializationUtils.DeserializeObject(out filePack, ofdImport.FileName);

            MessageBoxExManager.DeleteMessageBox("import_overwrite");

            // Counts written files and remembers the last one's name, which the rebuild then
            // selects. With nothing imported the empty name selects the first node.
            int numUpdated = 0;
            string rname = "";
            foreach (var fileData in filePack.XmlFiles)
            {
                var filename = GlobalConstants.ApplicationDataPath + "\\" + fileData.RelativePath;
                // Entries whose relative path resolves outside the data folder are logged and
                // skipped.
                if (!IsUnderApplicationDataPath(filename))
                {
                    Logger.Error("Skipping package entry outside the application data folder: " + fileData.RelativePath);
                    continue;
                }
                if (File.Exists(GlobalConstants.ApplicationDataPath + fileData.RelativePath))
                {
                    MessageBoxEx msg = MessageBoxExManager.GetMessageBox("import_overwrite");
                    if (msg == null)
                    {
                        msg = MessageBoxExManager.CreateMessageBox("import_overwrite");
                        msg.Caption = "Import Reports";
                        msg.AddButton("Yes!", DialogResult.Yes);
                        msg.AddButton("No!", DialogResult.No);
                        msg.AddButton("Cancel", DialogResult.Cancel);
                        msg.Icon = MessageBoxExIcon.Question;
                        msg.SaveResponseText = "Apply to all conflicts";
                        msg.AllowSaveResponse = true;
                    }
                    msg.Text = string.Format("Report '{0}' already exists. Overwrite?", Path.GetFileNameWithoutExtension(fileData.RelativePath));
                    var result = msg.Show();
                    // Cancel aborts the remaining entries without rebuilding the tree; No skips
                    // just this file.
                    if (result == DialogResult.Cancel)
                    {
                        MessageBox.Show("Operation canceled by user", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (result == DialogResult.No)
                        continue;
                }
                if (File.Exists(filename))
                    File.Delete(filename);
                if (!Directory.Exists(Path.GetDirectoryName(filename)))
                    Directory.CreateDirectory(Path.GetDirectoryName(filename));
                File.WriteAllText(filename, fileData.XmlContents);
                // DateTime.MinValue means the package holds no timestamp, so the file keeps the
                // time set by writing it.
                if (fileData.Created != DateTime.MinValue)
                    File.SetCreationTimeUtc(filename, fileData.Created);
                if (fileData.Modified != DateTime.MinValue)
                    File.SetLastWriteTimeUtc(filename, fileData.Modified);
                numUpdated++;
                rname = Path.GetFileNameWithoutExtension(fileData.RelativePath);
            }

            MessageBox.Show(string.Format("Imported file count: {0}", numUpdated), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

            LoadTemplateList(rname);
        }

        /// <summary>
        /// GetFullPath collapses ".." segments before the prefix test. The separator appended to
        /// the root keeps a sibling folder that only shares the name prefix from matching.
        /// </summary>
        private static bool IsUnderApplicationDataPath(string path)
        {
            string root = Path.GetFullPath(GlobalConstants.ApplicationDataPath + "\\");
            string target = Path.GetFullPath(path);
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Collects report and custom report files from every selected node and all of its
        /// descendants. Export passes false to leave out read-only reports; scheduling passes true.
        /// </summary>
        List<string> GetSelectedFiles(bool includeReadOnly)
        {
            List<string> files = new List<string>();
            foreach (TreeNode node in tvTemplates.SelectedNodes)
            {
                GetSelectedFiles(files, node, includeReadOnly);
            }
            return files;
        }

        private void GetSelectedFiles(List<string> files, TreeNode node, bool includeReadOnly)
        {
            if (ReportNodeInfo.ByNode(node).IsReport() || ReportNodeInfo.ByNode(node).IsCustomReport())
            {
                if (includeReadOnly || !ReportNodeInfo.ByNode(node).ReadOnly())
                    files.Add(ReportNodeInfo.GetFullPath(node), true);
            }
            foreach (TreeNode child in node.Nodes)
                GetSelectedFiles(files, child, includeReadOnly);
        }

        void actExport_Execute(object sender, EventArgs e)
        {
            if (sfdExport.ShowDialog() != DialogResult.OK)
                return;
            // The pack is rooted at ApplicationDataPath, the same root that import joins each
            // entry's RelativePath to.
            var filePack = new MXreport.TemplateElements.XmlFilePack(GlobalConstants.ApplicationDataPath);
            foreach (var filename in GetSelectedFiles(false))
                filePack.AddFile(filename);
            filePack.SaveToFile(sfdExport.FileName);
        }

        /// <summary>
        /// Copies the selected report into its own directory as "Clone of" plus the name, adding
        /// (1) to (5) when needed. Once (5) exists, index reaches 6 and the copy is refused with an
        /// exception. The clone is registered in the store and then opened for renaming.
        /// </summary>
        void actClone_Execute(object sender, EventArgs e)
        {
            var srcPath = ReportNodeInfo.GetFullPath(tvTemplates.SelectedNode);
            var destDir = Path.GetDirectoryName(srcPath);
            var filename = Path.GetFileNameWithoutExtension(srcPath);
            var ext = Path.GetExtension(srcPath);

            int index = 0;
            var destFilename = "Clone of " + filename + ext;
            while (File.Exists(destDir + "\\" + destFilename))
            {
                destFilename = string.Format("Clone of " + filename + " ({0})" + ext, ++index);
                if (index > 5)
                    throw new ApplicationException("Too many copies");
            }
            var destPath = destDir + "\\" + destFilename;

            TreeNode nodeNew = ReportNodeInfo.CreateTreeNode(Path.GetFileNameWithoutExtension(destPath),
                ReportNodeInfo.ByNode(tvTemplates.SelectedNode).IsReport() ? ReportNodeAttributes.Report : ReportNodeAttributes.Folder);
            // The node is added before the file is copied.
            tvTemplates.SelectedNode.Parent.Nodes.Add(nodeNew);

            // Copying refuses to overwrite, so a name taken since the loop above makes File.Copy
            // throw.
            File.Copy(srcPath, destPath, false);

            GD.Instance.ReportsDb.Add(destPath);
            GD.Instance.ReportsDb.Save();

            // remove readonly from clone
            var attrs = File.GetAttributes(destPath);
            // The copy keeps the source's attributes; XOR clears ReadOnly only because this branch
            // runs when it is set.
            if ((attrs & FileAttributes.ReadOnly) > 0)
            {
                attrs ^= FileAttributes.ReadOnly;
                File.SetAttributes(destPath, attrs);
            }

            tvTemplates.SelectedNode = null; // Invalidate selected node
            tvTemplates.SelectedNode = nodeNew;
            tvTemplates.Update();
            // The tree is updated first, then the clone's name is put straight into edit mode.
            nodeNew.BeginEdit();
        }

        private void tvTemplates_MouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        void actShowReportInfo_Execute(object sender, EventArgs e)
        {
            // Shows the same info window as hovering, for the selected node, at the cursor.
            ShowToolTipForm(SelectedNode);
        }

        /// <summary>
        /// Does nothing when no window is open, so every mouse move can call it.
        /// </summary>
        void HideToolTipForm()
        {
            if (toolTipForm != null)
            {
                toolTipForm.Dispose();
                toolTipForm = null;
            }
        }

        /// <summary>
        /// Always closes the previous window first. Nodes with children get none, and neither does
        /// anything while a label is being edited.
        /// </summary>
        void ShowToolTipForm(TreeNode node)
        {
            HideToolTipForm();
            if (SelectedNode != null && SelectedNode.IsEditing  // Prevent crash on TreeView at label-edit mode
                || node.Nodes.Count > 0)  // do not show tool tip for folders
                return;
            // Refreshes the node's tooltip text, which is then copied into the new window.
            ReportNodeInfo.ByNode(node).UpdateToolTip();
            toolTipForm = new ReportInfoForm();
            toolTipForm.Info = node.ToolTipText;

            // Cursor.Position is in screen coordinates, so the window opens at the pointer.
            toolTipForm.Left = Cursor.Position.X;
            toolTipForm.Top = Cursor.Position.Y;
            toolTipForm.Show();
        }

        private void timerShowNodeToolTip_Tick(object sender, EventArgs e)
        {
            // lastMouseLocation comes from MouseMove in tree client coordinates, which GetNodeAt
            // expects.
            TreeNode node = tvTemplates.GetNodeAt(lastMouseLocation);
            if (node != null)
            {
                ShowToolTipForm(node);
            }
        }

        private void tvTemplates_MouseLeave(object sender, EventArgs e)
        {
            timerShowNodeToolTip.Enabled = false;
            // (0,0) is Point.Empty, which keeps the next move from arming the timer.
            lastMouseLocation = new Point(0, 0);
        }

        /// <summary>
        /// The watcher is filtered to *.zrt under the reports path, and its SynchronizingObject
        /// puts this handler on the UI thread.
        /// </summary>
        private void FileWatcher_Created(object sender, FileSystemEventArgs e)
        {
            string filePath = e.FullPath;
            // Removing the ApplicationDataPath prefix gives the same form as a tree node's path,
            // which GetNodeByFullPath then matches.
            string fullPath = filePath.Substring(GlobalConstants.ApplicationDataPath.Length);

            // A file already gone when the event arrives is ignored.
            if (!File.Exists(filePath))
                return;

            // A node is added only if none exists at that path. A read-only file gets the ReadOnly
            // flag, and a missing parent folder node sends it under the first top-level node.
            if (tvTemplates.GetNodeByFullPath(fullPath, tvTemplates.Nodes) == null)
            {
                ReportNodeAttributes attrs = ReportNodeAttributes.Report;
                if ((File.GetAttributes(filePath) & FileAttributes.ReadOnly) > 0)
                    attrs |= ReportNodeAttributes.ReadOnly;
                var newNode = ReportNodeInfo.CreateTreeNode(Path.GetFileNameWithoutExtension(fullPath), attrs);
                var parentNode = tvTemplates.GetNodeByFullPath(Path.GetDirectoryName(fullPath), tvTemplates.Nodes);
                if (parentNode != null)
                    parentNode.Nodes.Add(newNode);
                else
                    RootNode.Nodes.Add(newNode);
            }

            // The store is resynced for every created file, including ones whose node already
            // existed.
            GD.Instance.ResyncReportDb();
        }

        private void cmsTemplateTree_Opening(object sender, CancelEventArgs e)
        {
            // The schedule submenu is rebuilt from the selected reports, read-only ones included,
            // each time before the menu opens.
            MXreport.Scheduler.SchedulerUtils.GenerateScheduleMenu(tsmiScheduler, GetSelectedFiles(true).ToArray());
        }

        private void addNewTaskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MXreport.Scheduler.SchedulerUtils.ScheduleReport(null, GetSelectedFiles(true).ToArray());
        }

        private void openSchedulerItem_Click(object sender, EventArgs e)
        {
            // The scheduler opens modally, so the manager waits until it closes.
            MXreport.Scheduler.SchedulerMainForm schedulerForm = new MXreport.Scheduler.SchedulerMainForm();
            schedulerForm.ShowDialog();
        }

        private void tsmiScheduler_Click(object sender, EventArgs e)
        {

        }

        private void tvTemplates_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Double-clicking runs the report only when Run is enabled, that is, for a report or
            // custom report selection.
            if (actRunReport.Enabled)
                actRunReport.DoExecute();
        }

        private void tvTemplates_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the selection the same way as a double-click.
            if (e.KeyCode == Keys.Return)
                if (actRunReport.Enabled)
                    actRunReport.DoExecute();
        }

        private void ReportManagerForm_Shown(object sender, EventArgs e)
        {
            try
            {
                // Restores the saved splitter position with a floor of 360: a saved 200 becomes
                // 360, and 500 stays 500. SplitterDistance throws when the value breaks the
                // panels' minimum sizes, and that error is swallowed so the form still shows.
                splitContainer1.SplitterDistance = (GD.Instance.AppSettings.ManagerSplitterDistance < 360) ? 360 : GD.Instance.AppSettings.ManagerSplitterDistance;
            }
            catch
            { }
        }

        private void tvTemplates_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Saved so an over-long name can be reverted in AfterLabelEdit.
            labelbackup = e.Node.Text;
        }
    }
}
