/*
 * Builds and describes the nodes of a report tree that mirrors a folder on disk. CreateNodesRecurs
 * walks the folders depth-first and creates nodes through CreateTreeNode, which stores a
 * ReportNodeInfo in each node's Tag. ByNode reads that Tag back. FullPath rebuilds the disk path
 * from the node's tree path and its type flags, and UpdateToolTip uses that path to read the
 * report file and fill the tooltip. The license state from GD decides which folders and which
 * template types are loaded.
 */
using MXreport.Types.CustomReportXmlElements;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MXreport.Types;
using Cyronex.Utils;
using Cyronex.Utils.Logger;
using Debug = System.Diagnostics.Debug;

namespace MXreport
{
    public class ReportNodeInfo
    {
        /// <summary>
        /// Takes five values in order: node text, creation time, last write time, generated time
        /// and the upper-cased hash.
        /// </summary>
        private const string ToolTipTemplate = "Name     \t\t{0}\r\nCreated \t\t{1}\r\nModified\t\t{2}\r\nGenerated\t{3}\r\nHash     \t\t{4}";

        /// <summary>
        /// Back reference to the node whose Tag holds this object. FullPath returns null while it
        /// is null or not yet attached to a TreeView.
        /// </summary>
        private TreeNode Node = null;
        public ReportNodeAttributes Attrs;

        public ReportNodeInfo(TreeNode node, ReportNodeAttributes attrs)
        {
            Node = node;
            Attrs = attrs;
        }

        /// <summary>
        /// Each test masks Attrs with a single flag. ReadOnly can be set on folders later, when a
        /// protected report is found beneath them.
        /// </summary>
        public bool ReadOnly()                  => ((int)Attrs & (int)ReportNodeAttributes.ReadOnly) > 0;
        public bool IsReport()                  => ((int)Attrs & (int)ReportNodeAttributes.Report) >= (int)ReportNodeAttributes.Report;
        public bool IsCustomReport()            => ((int)Attrs & (int)ReportNodeAttributes.CustomReport) >= (int)ReportNodeAttributes.CustomReport;
        public bool IsFolder()                  => ((int)Attrs & (int)ReportNodeAttributes.Folder) >= (int)ReportNodeAttributes.Folder;
        public static string GetFullPath(TreeNode node) => ByNode(node).FullPath;

        public static TreeNode CreateTreeNode(string text, ReportNodeAttributes type)
        {
            // Name equals the text so that TreeNodeCollection.Find in CreateNodesRecurs can look
            // the node up by folder name.
            TreeNode node = new TreeNode(text) {Name = text};
            node.Tag = new ReportNodeInfo(node, type);
            switch (type)
            {
                case ReportNodeAttributes.Folder:
                case ReportNodeAttributes.ProtectedFolder:
                    node.ImageIndex = 0;
                    break;
                case ReportNodeAttributes.Report:
                    node.ImageIndex = 1;
                    break;
                case ReportNodeAttributes.ProtectedReport:
                    node.ImageIndex = 2;
                    break;
                case ReportNodeAttributes.CustomReport:
                    node.ImageIndex = 1;
                    break;
                case ReportNodeAttributes.ProtectedCustomReport:
                    node.ImageIndex = 2;
                    break;
                default:
                    // Only the six listed attribute values get an image. Combined flags, such as a
                    // folder that later gains ReadOnly, must not be passed here.
                    Debug.Assert(false);
                    break;
            }

            return node;
        }

        public static void CreateNodesRecurs(TreeNodeCollection Nodes, string path)
        {
            Logger.Info("path = " + path);
            string name = Path.GetFileName(path);
            // A trailing separator makes GetFileName return empty. For example, "C:\Data\Reports\"
            // becomes "C:\Data\Reports", giving the name "Reports".
            while (name == string.Empty)
            {
                path = Path.GetDirectoryName(path);
                name = Path.GetFileName(path);
            }

            // Without a valid license, only a folder named "Reports" or one in the free list is
            // loaded. Subfolders are checked by name at each recursion level.
            if (!GD.Instance.ConnectionManager.IsLicenseValid && !(name.Equals("Reports") || GlobalConstants.FreeReportsFolderList.Contains(name)))
                return; // If MxReport is with a free license.

            // Reuses an existing sibling folder node, so repeated calls merge into the tree. Only
            // a node whose Attrs equal Folder exactly matches.
            TreeNode folder = Nodes.Find(name, false)
                                   .FirstOrDefault(t => ((ReportNodeInfo)t.Tag).Attrs == ReportNodeAttributes.Folder);
            if (folder == null)
            {
                folder = CreateTreeNode(name, ReportNodeAttributes.Folder);
                Nodes.Add(folder);
            }

            // Create Tree Nodes for each Folder
            foreach (string directory in Directory.GetDirectories(path))
                CreateNodesRecurs(folder.Nodes, directory);

            // Create Tree Nodes for each zrt (Report Template)
            if (GD.Instance.ConnectionManager.IsLicenseValid)
            {
                // .zrt templates are listed only under a valid license, while .frx files below are
                // listed either way.
                foreach (string file in Directory.GetFiles(path, "*.zrt"))
                {
                    ReportNodeAttributes attr = ReportNodeAttributes.Report;
                    if ((File.GetAttributes(file) & FileAttributes.ReadOnly) > 0)
                        attr = ReportNodeAttributes.ProtectedReport;

                    TreeNode reportNode = CreateTreeNode(Path.GetFileNameWithoutExtension(file), attr);
                    folder.Nodes.Add(reportNode);
                    // A read-only file marks every ancestor ReadOnly. The node must already be
                    // added so that Parent is set.
                    if ((attr & ReportNodeAttributes.ReadOnly) > 0)
                        for (TreeNode parentNode = reportNode.Parent; parentNode != null; parentNode = parentNode.Parent)
                            ((ReportNodeInfo)parentNode.Tag).Attrs |= ReportNodeAttributes.ReadOnly;
                }
            }

            // Create Tree Nodes for each frx (Fast Report Template)
            foreach (string file in Directory.GetFiles(path, "*.frx"))
            {
                ReportNodeAttributes attr = ReportNodeAttributes.CustomReport;
                if ((File.GetAttributes(file) & FileAttributes.ReadOnly) > 0)
                    attr = ReportNodeAttributes.ProtectedCustomReport;

                TreeNode reportNode = CreateTreeNode(Path.GetFileNameWithoutExtension(file), attr);
                folder.Nodes.Add(reportNode);
                if ((attr & ReportNodeAttributes.ReadOnly) > 0)
                    for (TreeNode parentNode = reportNode.Parent; parentNode != null; parentNode = parentNode.Parent)
                        ((ReportNodeInfo)parentNode.Tag).Attrs |= ReportNodeAttributes.ReadOnly;
            }
        }

        /// <summary>
        /// Returns null for a null node or a Tag of another type. GetFullPath and UpdateNodeToolTip
        /// dereference the result, so they need a node built by CreateTreeNode.
        /// </summary>
        public static ReportNodeInfo ByNode(TreeNode node) => node?.Tag as ReportNodeInfo;

        DateTime FileLastModified = DateTime.MinValue;


        /// <summary>
        /// Only report nodes qualify, and only when the file's last write time differs from the
        /// stored FileLastModified.
        /// </summary>
        private bool IsUpdateToolTipRequired() => (IsReport() || IsCustomReport()) && FileLastModified != File.GetLastWriteTime(FullPath);

        public void UpdateToolTip()
        {
            if (!IsUpdateToolTipRequired())
                return;

            Logger.Info("Updating Node ToolTip for " + FullPath);
            // Computed from the full path string through Crc32.Compute, then shown upper-cased in
            // the tooltip.
            string hash = Crc32.Compute(FullPath);

            if (IsReport())
            {
                // .zrt files are parsed with the application schema. .frx files below are parsed
                // with the database version, and a missing generated time is shown as "Unknown".
                ReportTemplate rep = ReportTemplate.CreateFromFile(FullPath, GD.Instance.Schema);
                Node.ToolTipText = string.Format(ToolTipTemplate, Node.Text, File.GetCreationTime(FullPath), File.GetLastWriteTime(FullPath), rep.GeneratedTime, hash.ToString().ToUpper());
            }
            else if (IsCustomReport())
            {
                ReportDefinition rep = ReportDefinition.Create(FullPath, GD.Instance.ConnectionManager.DbVersion);
                Node.ToolTipText = string.Format(ToolTipTemplate, Node.Text, File.GetCreationTime(FullPath), File.GetLastWriteTime(FullPath), rep.GeneratedTime != null ? rep.GeneratedTime.Trim() : "Unknown", hash.ToString().ToUpper());
            }
        }

        public static void UpdateNodeToolTip(TreeNode node) => ByNode(node).UpdateToolTip();

        public string FullPath
        {
            get
            {
                if (Node == null || Node.TreeView == null)
                    return null;
                // Node.FullPath joins the ancestor texts with the TreeView's separator, so the
                // root folder text becomes part of the disk path under ApplicationDataPath.
                if (IsReport())
                    return GlobalConstants.ApplicationDataPath + Node.FullPath + ".zrt";
                if (IsCustomReport())
                    return GlobalConstants.ApplicationDataPath + Node.FullPath + ".frx";
                if (IsFolder())
                    return GlobalConstants.ApplicationDataPath + Node.FullPath;

                // Reached only when no type flag is set.
                return string.Empty;
            }
        }
    }
}
