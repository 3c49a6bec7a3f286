/*
 * Edits one report template in a docked document window, with fields, conditions, group-by combos
 * and page and output options. Setting Template fills the controls inside silentMode, so the
 * change handlers they raise are ignored. After that, each handler writes straight back into the
 * template and sets Modified, plus PendingRefresh when the data must be reloaded. A refresh builds
 * a new ReportBuilder on a BackgroundWorker and, if it succeeds, swaps it in as the builder that
 * fills the tvData grid and the preview. Saving, running, scheduling and clipboard copies all work
 * from that template and builder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Security;

using MXreport.TemplateElements;
using MXreport.Types;
using LogicalOperators = MXreport.TemplateElements.ConditionLogicalOperator;
using MXreport.BugReport;
using MXreport.Properties;
using MXreport.InternalClasses;
using MXreport.Controls;
using System.Text.RegularExpressions;
using Cyronex.Utils.Logger;
using Cyronex.Utils;
using MXreport.Scheduler;
using MXreport.ReportDataView;
using Cyronex.UI.Tree;
using MXreport.ReportEngines.CDR;
using MXreport.ReportEngines;
using Cyronex.UI.Docking;
using Cyronex.UI.Dialogs;
using MXreport.ValueEditors;

namespace MXreport
{
    public partial class EditReportForm : DockContent, IToolStripForm
    {
		/// <summary>
		/// The template being edited; the handlers below write changes directly into it.
		/// </summary>
		private ReportTemplate      template;
        /// <summary>
        /// The builder from the last refresh that produced data, or an empty one made on Shown;
        /// tvData and the preview are filled from it.
        /// </summary>
        private ReportBuilder       builder;
        private const string        strSpecifyConditions = "Please, specify report conditions.";
        private const string        strSpecifyGrouping = "There are no grouped columns!\r\nAt least one group must be selected for grouping or the 'Show grand total' option must be set.";
        private const string        strRefreshRequires = "Refresh is required.";
        /// <summary>
        /// Backing flag for Modified; set it through the property so actions and listeners are
        /// updated.
        /// </summary>
        private bool                modified;
        /// <summary>
        /// How stale the grid is; FullRefresh shows the refresh panel and makes Preview reload data
        /// first.
        /// </summary>
        private ReportDataView.RefreshMethod pendingRefresh;
        /// <summary>
        /// The four group-by combos in level order; ShowGroupByColumns and
        /// GroupByCombosToReportTemplate both rely on this order.
        /// </summary>
        private ComboBox[]          groupByCombos;
        /// <summary>
        /// Report-type specific settings control made by the template, or null when the type has
        /// none.
        /// </summary>
        private ReportTemplateProperties CustomReportProperties = null;
        /// <summary>
        /// Where the left button went down in lbConditions, used to detect a drag start.
        /// </summary>
        private System.Drawing.Point conditionClickLocation;
        /// <summary>
        /// Where the left button went down in tvElements, used to detect a drag start.
        /// </summary>
        private System.Drawing.Point elementClickedLocation;
        /// <summary>
        /// State shared with the background load; while its RetrieveDataWorker is non-null a load
        /// is running and new refreshes are refused.
        /// </summary>
        private RetrieveDataContext threadContext;
        /// <summary>
        /// While silent, Modified updates only the flag, and most change handlers return at once,
        /// so UI filling is not read back as user edits.
        /// </summary>
        private SilentModeStack     silentMode = new SilentModeStack();

        // UI
        private FastReport.EnvironmentSettings config;
        private ToolStrip toolbar;
        private ToolStripButton tsbRefresh;
		private MenuStrip mainMenu;
		private ToolStripMenuItem templateToolStripMenuItem;
		private ToolStripMenuItem tsmiRefreshPreview;
		private ToolStripMenuItem tsmiGenerateReport;
		private ToolStripSeparator toolStripSeparator2;
        private SplitContainer splitContainer2;
        private Panel panel1;
        private Label label1;
        private SplitContainer splitContainer3;
        private Panel panel3;
        private Label label2;
        private Panel panel2;
        private Button button2;
        private Button button1;
        private Panel panel5;
        private Label label3;
        private Panel panel6;
        private Button button3;
        private Button button4;
        private Panel panel4;
        private Button button5;
        private ComboBox comboBox1;
        private Label label4;
        private SplitContainer spltClient;
		private ToolStripMenuItem fileToolStripMenuItem;
		private ToolStripMenuItem saveTemplateAsToolStripMenuItem;
		private ToolStripMenuItem tsmiSaveTemplate;
		private ToolStripButton tsbSaveTemplate;
        private SplitContainer splitContainer4;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private PropertyGrid propertyGrid1;
        private Panel panel10;
        private Button button8;
        private Button button9;
        private Button button12;
        private Button button13;
        private Button button14;
        private Button button15;
        private Button button16;
        private Button button17;
        private ToolStripSeparator toolStripSeparator1;
        private ImageList images;
        
        // Actions
        private Cyronex.UI.Actions.ActionList Actions;
        private Cyronex.UI.Actions.Action actSave;
        private Cyronex.UI.Actions.Action actRefresh;

        private Cyronex.UI.Actions.ActionList actionListConditions;
        private Cyronex.UI.Actions.Action actRemoveClause;
        private Cyronex.UI.Actions.Action actCreateGroup;
        private Cyronex.UI.Actions.Action actBreakGroup;
        private Cyronex.UI.Actions.Action actCreateSubgroup;
        private Cyronex.UI.Actions.Action actRunReport;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem4;
        private ContextMenuStrip pmConditions;
        private ToolStripMenuItem pmiCreateGroup;
        private ToolStripMenuItem pmiCreateSubgroup;
        private ToolStripMenuItem pmiCombineIntoGroup;
        private ToolStripSeparator toolStripMenuItem1;
        private ContextMenuStrip pmDataView;
        private ToolStripMenuItem tsmiExpanded;
        private ToolStripMenuItem tsmiCollapsed;
        private ToolStripSeparator toolStripMenuItem7;
        private ToolStripMenuItem copyToolStripMenuItem;
        private Button button6;
        private Button button10;
        private NumericUpDown numericUpDown1;
        private CheckBox checkBox4;
        private CheckBox checkBox5;
        private ImageList imgReportView;
        private ToolStripButton toolStripButton1;
        private SplitContainer splitContainer1;
        private ImageList imgsDataView;
        private Cyronex.UI.Actions.Action actPreview;
        private ToolStripButton toolStripButton2;
        private GroupBox gbGrouping;
        private ComboBox cbGroupBy3;
        private ComboBox cbGroupBy1;
        private ComboBox cbGroupBy2;
        private GroupBox gbConditions;
        private ConditionEditor lbConditions;
        private ToolStrip toolStrip1;
        private ToolStripButton tsbAddClause;
        private ToolStripButton tsbRemoveClause;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private ComboBox cbGroupBy4;
        private Cyronex.UI.Actions.Action actSaveAs;
        private ReportDataView.ReportDataView tvData;
        private Cyronex.UI.Controls.RefreshPanel refreshPanel;
        private Cyronex.UI.Controls.LoadingPanel loadingPanel;
        private ToolStripDropDownButton scheduleReportButton;
        private ToolStripMenuItem addToExistingTask;
        private ToolStripMenuItem addNewTask;
        private ToolStripSeparator removeFromTaskSeparator;
        private ToolStripMenuItem removeFromTask;
        private ToolStripMenuItem copyAsHtmlToolStripMenuItem;
        private ToolStripButton tsbEditClause;
        private Cyronex.UI.Actions.Action actEditClause;

        private TabControl tcReportProperties;
        private TabPage tabPage1;
        private TreeView tvElements;
        private Panel pnlElementHint;
        private Label lblElementInfo;
        private Panel pnlElementHintCaption;
        private Label lblElementInfoName;
        private PictureBox infoPicture;
        private Panel panel14;
        private Button btnAddFields;
        private TabPage tpReportProperties;
        private Panel CustomReportPropertiesContainer;
        private Panel pnlCallReportSettings;
        private GroupBox gbOuput;
        private CheckBox chbSummary;
        private CheckBox chbChart;
        private CheckBox chbDetailsExpanded;
        private CheckBox chbDetailsCollapsed;
        private ComboBox cbChartYAxis;
        private Label lChartValues;
        private ComboBox cbChartType;
        private Label lChartType;
        private Panel panel8;
        private CheckBox chbShowReportName;
        private CheckBox chbShowPrintDate;
        private CheckBox chbShowPageNumbers;
        private Label label5;
        private TextBox tbReportTitle;
        private Label label6;
        private Button btnPageSetup;
        private ComboBox cbOrientation;
        private TabControl tcViews;
        private TabPage tpDataView;
        private FastReport.Preview.PreviewControl ReportPreview;
        private GroupBox gbSettings;
        private Panel panel7;
        private TableLayoutPanel tableLayoutPanel1;
        private RadioButton radioButton4;
        private RadioButton radioButton5;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private RadioButton rbNone;
        private PictureBox pictureBox1;
        private CheckBox checkBox3;
        private CheckBox checkBox2;
        private Cyronex.UI.Actions.Action actNewClause;
        private GroupBox gbSessionFilter;
        private RadioButton rbExactMatchOnly;
        private RadioButton rbCallGroupOnwards;
        private RadioButton rbCradleToGrave;
        private ToolStripMenuItem editToolStripMenuItem;
        private CheckBox chbShowTableHeadersOnEachPage;
        private CheckBox chbShowEmptyLines;
        
        /// <summary>
        /// Setting this also updates the refresh panel, so it always reflects the current value.
        /// </summary>
        public ReportDataView.RefreshMethod PendingRefresh
        {
			get { return pendingRefresh; }
            set 
            {
                pendingRefresh = value;
                UpdateRefreshPanel();
            }
        }
        /// <summary>
        /// The panel shows only for FullRefresh; its refresh link appears only when CheckConditions
        /// passes, otherwise the text asks for conditions.
        /// </summary>
        private void UpdateRefreshPanel()
        {
            bool en = Template.CheckConditions();
            refreshPanel.Visible = PendingRefresh == ReportDataView.RefreshMethod.FullRefresh;
            refreshPanel.VisibleRefreshLink = en;
            refreshPanel.Text = en ? strRefreshRequires : strSpecifyConditions;
        }

        /// <summary>
        /// True when the data grid shows all nodes expanded; toggled by the Expanded and Collapsed
        /// menu items.
        /// </summary>
        private bool expandDataView = true;


        /// <summary>
        /// The orientation and chart type combos are filled here because their contents come from
        /// enums and do not depend on a template.
        /// </summary>
        public EditReportForm()
        {
            InitializeComponent();
            
            Logger.Info("Creating Edit Report Form");

            FillPageOrientationCombo();
            FillChartTypeCombo();

            // Index 0 is the top grouping level.
            groupByCombos = new ComboBox[] { cbGroupBy1, cbGroupBy2, cbGroupBy3, cbGroupBy4 };

            // Attached here in code, since the designer sets AfterValueChanged to null.
            lbConditions.AfterValueChanged += new EventHandler(lbConditions_AfterValueChanged);

            CheckCollapseExpandMenuItems();
        }

        /// <summary>
        /// Gives the host the form's toolbar, which the designer leaves hidden on the form itself.
        /// </summary>
        public ToolStrip MainToolStrip()
        {
            return toolbar;
        }

        public ReportTemplate Template 
        {
            get { return template; }
            // Assigning a template projects it onto every control inside silentMode, then clears
            // Modified after silence ends so the actions are refreshed once.
            set
            {
                silentMode.Begin();
                try
                {
                    template = value;
                    CheckCollapseExpandMenuItems();
                    ProjectTemplateToUI();
                    // The call-session and output options apply only to CDR reports.
                    pnlCallReportSettings.Visible = template.ReportType.Enum == ReportTypeEnum.CDR;

                    // A custom properties control, when the template makes one, is docked in the
                    // container. It saves edits back through Change and reloads when
                    // ConfigurationChanged fires.
                    CustomReportProperties = template.CreatePropertiesControl();
                    if (CustomReportProperties != null)
                    {
                        CustomReportProperties.Parent = CustomReportPropertiesContainer;
                        CustomReportProperties.Dock = DockStyle.Top;
                        CustomReportProperties.Change += CustomReportProperties_Change;
                        CustomReportProperties.LoadData(template);
                        ConfigurationChanged += CustomReportProperties.ExternalChangesHandler;
                    }
                }
                finally
                {
                    silentMode.End();
                    Modified = false;
                }
            }
        }
        /// <summary>
        /// Copies the custom control's values into the template and marks the data as needing a
        /// full refresh.
        /// </summary>
        private void CustomReportProperties_Change(object sender, EventArgs e)
        {
            CustomReportProperties.SaveData(Template);
            SetModifiedWithRefresh();
        }

        /// <summary>
        /// Rebuilds the available-fields tree from the template with selection visibility and
        /// expands it; BeginUpdate/EndUpdate avoid repainting per node.
        /// </summary>
        private void FillElements()
        {
            tvElements.BeginUpdate();
            try
            {
                ElementSelectionForm.FillElementTree(tvElements.Nodes, template, ElementVisibility.Selection);

                tvElements.ExpandAll();
            }
            finally
            {
                tvElements.EndUpdate();
            }
        }

        private bool IsSilent
        {
            get { return silentMode.IsSilent; }
        }
        
        /// <summary>
        /// Setting this outside silent mode re-evaluates the enabled actions, and when true also
        /// raises ConfigurationChanged.
        /// </summary>
        private bool Modified
        {
            get { return modified; }
            set 
            { 
                modified = value;
                if (!silentMode.IsSilent)
                {
                    EnDisableControls();
                    if (modified)
                    {
                        OnConfigurationChanged();
                    }
                }
            } 
        }

        /// <summary>
        /// Raised on every non-silent change that sets Modified to true; the custom properties
        /// control subscribes to it.
        /// </summary>
        public event EventHandler<EventArgs> ConfigurationChanged;
        protected void OnConfigurationChanged()
        {
            if (ConfigurationChanged != null)
            {
                ConfigurationChanged(this, new EventArgs());
            }
        }
        
        /// <summary>
        /// Lists each PageOrientation value so SelectedItem can be set directly from
        /// template.PageOrientation.
        /// </summary>
        private void FillPageOrientationCombo()
        {
            cbOrientation.BeginUpdate();
            try
            {
                cbOrientation.Items.Clear();
                foreach (PageOrientation type in Enum.GetValues(typeof(PageOrientation)))
                    cbOrientation.Items.Add(type);
            }
            finally
            {
                cbOrientation.EndUpdate();
            }
        }

		/// <summary>
		/// Walks the subtree depth-first, children before the node itself, and adds every checked
		/// node whose tag is an Element.
		/// </summary>
		public void GetSelectedElements(List<Element> elements, TreeNode node)
        {
            foreach (TreeNode n in node.Nodes) GetSelectedElements(elements, n);
            if (node.Checked && (node.Tag is Element))
                elements.Add(node.Tag as Element);
        }

		/// <summary>
		/// Builds a fresh list on each read from the checked nodes of the whole fields tree.
		/// </summary>
		public List<Element> SelectedElements
        {
            get
            {
                List<Element> elements = new List<Element>();
                foreach (TreeNode node in tvElements.Nodes) GetSelectedElements(elements, node);
                return elements;
            }
        }

        /// <summary>
        /// The leading single-space item is the "no grouping" choice; it is not an Element, so
        /// reading SelectedItem as Element gives null for it.
        /// </summary>
        private void FillGroupByCombo(ComboBox cb)
        {
            cb.BeginUpdate();
            try
            {
                cb.Items.Clear();
                cb.Items.Add(" ");
                cb.Items.AddRange(template.ReportType.GetElements(ElementVisibility.Grouping));
            }
            finally
            {
                cb.EndUpdate();
            }
        }

        /// <summary>
        /// Save and Save As are enabled only while there are unsaved changes; the grouping actions
        /// follow the current condition selection.
        /// </summary>
        private void EnDisableControls()
        {
            actSaveAs.Enabled = Modified;

            actSave.Enabled = Modified;

            spltClient.Enabled = template != null;
            
            actCreateGroup.Enabled = CanConditionCreateGroup();
            actBreakGroup.Enabled = CanConditionBreakGroup();
            actCreateSubgroup.Enabled = CanConditionCreateSubgroup();
            EnDisableChartControls();
        }

        /// <summary>
        /// Copies every template setting into its control; callers run it in silent mode so the
        /// handlers fired here do not write back.
        /// </summary>
        private void ProjectTemplateToUI()
        {
            Logger.Info("Load Report Template to UI");

            Text = "Edit: " + template.Name;
            lbConditions.ReportTemplate = template;
            LoadChartControls();
            cbOrientation.SelectedItem = template.PageOrientation;
            chbShowPrintDate.Checked = Template.ShowPrintDate;
            chbShowPageNumbers.Checked = Template.ShowPageNumbers;
            chbShowReportName.Checked = Template.ShowReportName;
            chbShowTableHeadersOnEachPage.Checked = Template.ShowTableHeadersOnEachPage;
            chbShowEmptyLines.Checked = Template.ShowEmptyLines;
            tbReportTitle.Text = template.Title;
            // Two template flags map to three radio buttons: neither flag set means cradle to
            // grave.
            if (Template is CDRReportTemplate)
            {
                CDRReportTemplate t = Template as CDRReportTemplate;
                rbCradleToGrave.Checked = !t.SkipTillTheCallHitTheGroup && !t.ExactMatchSessionsOnly;
                rbCallGroupOnwards.Checked = t.SkipTillTheCallHitTheGroup;
                rbExactMatchOnly.Checked = t.ExactMatchSessionsOnly;
            }
            SetGroupingToUI();
            SetReportOutputToUI();
            FillElements();


            Logger.Info("Template loaded.");

        }

        /// <summary>
        /// Used to lock the editing UI while data loads; the column properties window is freed
        /// before column properties are disallowed.
        /// </summary>
        private void EnableForm(bool en)
        {
            if (!en)
                tvData.FreeColumnPropertiesWindow();
            tvData.AllowColumnProperties = en;
            tvData.AllowColumnReorder = en;
			tcReportProperties.Enabled = en;

            gbGrouping.Enabled = en;

            Actions.Enabled = en;
        }
        
        /// <summary>
        /// Looks up the report's id in the reports database by the template's current path.
        /// </summary>
        private Guid GetReportId()
        {
            return GD.Instance.ReportsDb.GetIdByPath(Template.CurrentPath);
        }

        private void tcViews_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshDataView();
        }

        /// <summary>
        /// Fills tvData from builder, which must be set first, then auto-sizes every column. Errors
        /// are logged and shown rather than thrown, and the cursor and update state are always
        /// restored.
        /// </summary>
        private void RefreshDataView()
        {
            Logger.Log();
            tvData.BeginUpdate();
            ZCursor.Instance.ShowWait();

            try
            {
                builder.FillTreeView(tvData);
                if (expandDataView) tvData.ExpandAll();
                foreach (TreeColumn c in tvData.Columns)
                    tvData.AutoSizeColumn(c, ColumnAutoResizeStyle.Both);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                MessageBox.Show("Failed to refresh Data View" + Environment.NewLine + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                ZCursor.Instance.Restore();
                tvData.EndUpdate();
            }
        }

        /// <summary>
        /// Compares names ignoring case and returns -1 when the loop finds no match.
        /// </summary>
        private int GetColumnIndexByName(FastReport.Data.DataSourceBase rowData, string columnName)
        {
            for (int i = 0; i < rowData.Columns.Count - 1; i++)
            {
                if (string.Compare(rowData.Columns[i].Name, columnName, true) == 0) return i;
            }
            
            return -1;
        }

        /// <summary>
        /// Resolves the group to receive new clauses: the one passed in, else the first group that
        /// has a clause. Else, when the template has root conditions, a new group with
        /// Conditions[0] as parent. Else a new ROOT group is added to the template and the result
        /// is a new group under it.
        /// </summary>
        private void GetOrCreateConditionGroup(ref ConditionClauseGroup group)
        {
            if (group == null)
                group = lbConditions.Conditions.GetFirstGroupWithClause();
            if (group == null)
            {
                if (template.Conditions.Count > 0)
                {
                    group = new ConditionClauseGroup(template.Conditions[0]);
                    return;
                }
                group = new ConditionClauseGroup();
                group.Name = "ROOT";
                template.Conditions.Add(group);
                group = new ConditionClauseGroup(group);
            }
        }

        /// <summary>
        /// Adds one clause per element to the resolved group, each with AND and the first operator
        /// that has a display name.
        /// </summary>
        private void AddConditionClauses(List<Element> elements, ConditionClauseGroup group)
        {
            GetOrCreateConditionGroup(ref group);
            foreach (Element element in elements)
            {
                ConditionClause clause = new ConditionClause();
                clause.Element = element;
                foreach (ElementTypeOperator op in element.Type.Operators)
                {
                    if (!string.IsNullOrEmpty(op.DisplayName))
                    {
                        clause.Operator = op;
                        break;
                    }
                }
                Debug.Assert(clause.Operator != null);
                clause.LogicalOperator = LogicalOperators.loAND;
                clause.Group = group;
                group.Clauses.Add(clause);
            }
            // The conditions are cleaned up before the list is redrawn, and the data is marked for
            // a full refresh.
            lbConditions.Conditions.CleanUp();
            lbConditions.RefreshData();
            SetModifiedWithRefresh();
        }

        // DataView Grid
        private int GetHeaderRowCount()
        {
            int? rowCount = Template.PlainColumns.Where(c => c.Extender != null).Max(c => (int?)c.Extender.HeaderRows.Count);
            if (rowCount == null || rowCount == 0)
                return 1;

            return (int)rowCount;
        }

		private void saveTemplateAsToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}
        
        /// <summary>
        /// True when the list holds this element directly or an element whose CallElement or
        /// SessionElement is it.
        /// </summary>
        private bool ElementExists(List<Element> list, Element e)
        {
            foreach (Element element in list)
            {
                if (element == e ||
                    element.CallElement == e || element.SessionElement == e)
                    return true;
            }
            return false;
        }

            // Page Settings
        private void cbOrientation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo holds PageOrientation values, so the selected item casts directly.
            template.PageOrientation = (PageOrientation)cbOrientation.SelectedItem;
            Modified = true;
        }

        private void tbReportTitle_TextChanged(object sender, EventArgs e)
        {
            template.Title = tbReportTitle.Text;
            Modified = true;
        }


        // Event handlers

        private void lbConditions_AfterValueChanged(object sender, EventArgs e)
        {
            Modified = true;
            PendingRefresh = ReportDataView.RefreshMethod.FullRefresh;
        }

        /// <summary>
        /// Dropped elements become new clauses and dropped clauses move, both into the group of the
        /// item under the pointer. The drop position is that item's clause index, or -1 when no
        /// item is under it. A read-only target group is replaced by the default group from
        /// GetOrCreateConditionGroup.
        /// </summary>
        private void lbConditions_DragDrop(object sender, DragEventArgs e)
        {
            ConditionClauseGroup newGroup = null;

            System.Drawing.Point p = lbConditions.PointToClient(new System.Drawing.Point(e.X, e.Y));
            int index = lbConditions.IndexFromPoint(p);
            int clauseIndex = -1;
            if (SysUtils.InRange(index, 0, lbConditions.Items.Count))
            {
                clauseIndex = (lbConditions.Items[index] as ConditionClause).Index;
                newGroup = (lbConditions.Items[index] as ConditionClause).Group;
            }

            if (newGroup != null && newGroup.IsReadOnly)
                newGroup = null;

            GetOrCreateConditionGroup(ref newGroup);
            
            if (e.Data.GetData(typeof(List<Element>)) != null)
            {
                List<Element> list = (List<Element>)e.Data.GetData(typeof(List<Element>));
                AddConditionClauses(list, newGroup);
            }

            if (e.Data.GetData(typeof(List<ConditionClause>)) != null)
            {
                if (newGroup == null)
                {
                    if (lbConditions.Conditions.Count > 0)
                    {
                        newGroup = new ConditionClauseGroup(lbConditions.Conditions[0]);
                    }
                    else
                    {
                        return;
                    }
                }

                List<ConditionClause> clauses = (List<ConditionClause>)e.Data.GetData(typeof(List<ConditionClause>));
                foreach (ConditionClause clause in clauses)
                    clause.MoveToGroup(newGroup, clauseIndex);

                lbConditions.Conditions.CleanUp();
                lbConditions.RefreshData();
                SetModifiedWithRefresh();
            } 
        }
        
        /// <summary>
        /// The effect starts as None and stays None if any dragged element lacks Condition
        /// visibility; otherwise the drag is accepted as a move.
        /// </summary>
        private void lbConditions_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            if(e.Data.GetData(typeof(List<Element>)) != null)
            {
                List<Element> list = (List<Element>)e.Data.GetData(typeof(List<Element>));
                foreach (Element el in list)
                {
                    if ((el.Visibility & ElementVisibility.Condition) != ElementVisibility.Condition)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                }
            }
            else if(e.Data.GetData(typeof(List<ConditionClause>)) != null)
            {
                List<ConditionClause> list = (List<ConditionClause>)e.Data.GetData(typeof(List<ConditionClause>));
            }
                e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Only the left button records a start point, matching the left-button check in MouseMove.
        /// </summary>
        private void lbConditions_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                conditionClickLocation = e.Location;
        }

        private void lbConditions_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                  // If the mouse moves outside the rectangle, start the drag. 
                Size sz = SystemInformation.DragSize;
                // A drag starts once the pointer moves more than half the system drag size on
                // either axis. Example: with a 4 by 4 drag size, a move of 3 pixels starts it.
                if ((Math.Abs(e.X - conditionClickLocation.X) > sz.Width / 2) ||
                    (Math.Abs(e.Y - conditionClickLocation.Y) > sz.Height / 2))
                {
                    // Read-only clauses are left out of the dragged list, so they can never be
                    // moved.
                    List<ConditionClause> clauses = new List<ConditionClause>();
                    foreach (ConditionClause clause in lbConditions.SelectedItems)
                        if (!clause.IsReadOnly)
                            clauses.Add(clause);
                    DoDragDrop(clauses, DragDropEffects.Move);
                }
            }
        }

        private void pmiRemoveClause_Click(object sender, EventArgs e)
        {
            if (lbConditions.SelectedClause != null)
                template.Conditions.RemoveClause(lbConditions.SelectedClause);
            template.Conditions.CleanUp();
            lbConditions.RefreshData();
        }

        /// <summary>
        /// Yes saves and closes, No closes without saving, Cancel keeps the form open.
        /// </summary>
        private void EditReportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Modified)
                switch (MessageBox.Show("Report was modified. Save changes?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Cancel: e.Cancel = true; break;
                    case DialogResult.Yes: Save(); break;
                }
        }

        /// <summary>
        /// After saving, the reports database is synced and Modified cleared, which disables Save
        /// and Save As again.
        /// </summary>
        private void Save()
        {
            template.Save();
            GD.Instance.ReportsDb.Sync();
            Modified = false;
        }

        private void actSave_Execute(object sender, EventArgs e)
        {
            Save();
        }

        private void actRefresh_Execute(object sender, EventArgs e)
        {
            RefreshResultTable(false);
        }

		/// <summary>
		/// Runs the report from a temporary copy written with the current, possibly unsaved, edits,
		/// so the template's own file is untouched. The copy is deleted even if running fails.
		/// </summary>
		private void actRunReport_Execute(object sender, EventArgs e)
		{
		    string tempFileName = Path.GetTempPath() + "\\" + Path.GetFileName(template.CurrentPath);
			if (File.Exists(tempFileName))
				File.Delete(tempFileName);
			template.SaveAs(tempFileName,false);
			try
			{
				RunReportForm.RunReport(tempFileName, DockPanel);
			}
			finally
			{
				File.Delete(tempFileName);
			}
		}

		/// <summary>
		/// The clause gets its group and AND before the dialog so the editor sees its context. On
		/// Cancel nothing is added; on OK the edited clause is copied back and added.
		/// </summary>
		private void actNewClause_Execute(object sender, EventArgs e)
        {
            ConditionClauseGroup group = null;
            GetOrCreateConditionGroup(ref group);

            ConditionClause clause = new ConditionClause();
            clause.LogicalOperator = LogicalOperators.loAND;
            clause.Group = group;

            ValueEditorForm f = new ValueEditorForm();
            f.ReportTemplate = template;
            f.Clause = clause;
            if (f.ShowDialog() != DialogResult.OK)
                return;
            clause.Assign(f.Clause);
            group.Clauses.Add(clause);
            lbConditions.Conditions.CleanUp();
            lbConditions.RefreshData();
            Modified = true;
            PendingRefresh = ReportDataView.RefreshMethod.FullRefresh;
        }

        /// <summary>
        /// If any selected clause is read-only the whole removal stops before the confirmation
        /// prompt.
        /// </summary>
        private void actRemoveClause_Execute(object sender, EventArgs e)
		{
			foreach (ConditionClause clause in lbConditions.SelectedItems)
			{
				if (clause.IsReadOnly)
				{
					MessageBox.Show("It is not allowed to remove this clause");
					return;
				}
			}

            if (lbConditions.SelectedClause != null)
            {
                if (MessageBox.Show("Remove selected clause(s)?", "Report Condition", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                foreach (ConditionClause clause in lbConditions.SelectedItems)
                    template.Conditions.RemoveClause(clause);
            }

            // Cleanup, redraw and the refresh mark also run when nothing was selected.
            template.Conditions.CleanUp();
            lbConditions.RefreshData();
            SetModifiedWithRefresh();
		} 

        /// <summary>
        /// Needs at least two items and a selection. Returns false when every selected clause is in
        /// one group and they make up that whole group, since grouping them would change nothing.
        /// Example: 2 of a group's 3 clauses selected gives true; all 3 gives false.
        /// </summary>
        private bool CanConditionCreateGroup()
        {
            if (lbConditions.Conditions == null || lbConditions.Items.Count < 2 || lbConditions.SelectedClause == null) return false;
            
            ConditionClauseGroup g = lbConditions.SelectedClause.Group;
            bool oneGroupSelected = true;
            foreach (ConditionClause c in lbConditions.SelectedItems)
                if (c.Group != g)
                {
                    oneGroupSelected = false;
                    break;
                }
            if (oneGroupSelected && lbConditions.SelectedItems.Count == lbConditions.SelectedClause.Group.Clauses.Count)
                return false;

            return true;
        }

        /// <summary>
        /// Allowed whenever there are at least two items and a selected clause.
        /// </summary>
        private bool CanConditionCreateSubgroup()
        {
            return lbConditions.Conditions != null && lbConditions.Items.Count > 1 && lbConditions.SelectedClause != null;
        }

        /// <summary>
        /// True when any selected clause shares its group with another clause, so splitting it out
        /// would change the structure.
        /// </summary>
        private bool CanConditionBreakGroup()
        {
            if (lbConditions.Conditions == null || lbConditions.Items.Count < 2 || lbConditions.SelectedClause == null) return false;

            ConditionClauseGroup g = lbConditions.SelectedClause.Group;
            foreach (ConditionClause c in lbConditions.SelectedItems)
                if (c.Group.Clauses.Count > 1)
                    return true;
            return false;
        }

        /// <summary>
        /// Moves the selected, non-read-only clauses into a new group beside the first selected
        /// clause's group, under the same parent. Nothing happens if either group is read-only.
        /// </summary>
        private void actGroup_Execute(object sender, EventArgs e)
        {
            ConditionClauseGroup g = lbConditions.SelectedClause.Group;
            ConditionClauseGroup newCG = new ConditionClauseGroup(g.Parent);
            if (newCG.IsReadOnly || g.IsReadOnly)
                return;

            foreach (ConditionClause clause in lbConditions.SelectedItems) {
                if (clause.IsReadOnly)
                    continue;
                clause.MoveToGroup(newCG);
            }
            template.Conditions.CleanUp();
            lbConditions.RefreshData();
            SetModifiedWithRefresh();
        }

        /// <summary>
        /// Each selected, non-read-only clause moves into its own new AND group under its current
        /// group's parent.
        /// </summary>
        private void actBreakGroup_Execute(object sender, EventArgs e)        
        {
            if (lbConditions.SelectedClause.Group.IsReadOnly)
                return;

            foreach (ConditionClause clause in lbConditions.SelectedItems)
            {
                if (clause.IsReadOnly)
                    continue;
                ConditionClauseGroup ccg = new ConditionClauseGroup(clause.Group.Parent);
                ccg.LogicalOperator = ConditionLogicalOperator.loAND;
                clause.MoveToGroup(ccg);
            }
            template.Conditions.CleanUp();
            lbConditions.RefreshData();
            SetModifiedWithRefresh();
        }

		/// <summary>
		/// Splits the selected clause's group into two children: the first takes the selected
		/// clauses and the second takes every clause left in the parent.
		/// </summary>
		private void actCreateSubgroup_Execute(object sender, EventArgs e)
		{
			ConditionClauseGroup parentCond = lbConditions.SelectedClause.Group;
			if(parentCond.IsReadOnly)
				return;

            ConditionClauseGroup newCC1 = new ConditionClauseGroup(parentCond);      // Child with selectClauses
            ConditionClauseGroup newCC2 = new ConditionClauseGroup(parentCond);      // Child with the rest.
			foreach (ConditionClause clause in lbConditions.SelectedItems)
			{
				if (clause.IsReadOnly)
					continue;
                clause.MoveToGroup(newCC1);
			}

            // The remaining clauses are copied to a separate list first because MoveToGroup
            // changes parentCond.Clauses while it is being iterated.
            ConditionClauseCollection list = new ConditionClauseCollection();
            list.AddRange(parentCond.Clauses);
            foreach (ConditionClause clause in list)
                clause.MoveToGroup(newCC2);

            template.Conditions.CleanUp();
            
            lbConditions.RefreshData();
            SetModifiedWithRefresh();
		}

        private void lbConditions_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnDisableControls();
        }

        /// <summary>
        /// Ignored in silent mode; otherwise marks the template changed and the data stale.
        /// </summary>
        void SetModifiedWithRefresh()
        {
            if (IsSilent)   return;

            Modified = true;
            PendingRefresh = ReportDataView.RefreshMethod.FullRefresh;
        }

        /// <summary>
        /// Shared by the Expanded and Collapsed items: any click flips the state, and
        /// CheckCollapseExpandMenuItems then resets both check marks to match it.
        /// </summary>
        private void tsmiExpandAll_Click(object sender, EventArgs e)
        {
            expandDataView = !expandDataView;
            CheckCollapseExpandMenuItems();
            if(expandDataView)
                tvData.ExpandAll();
            else
                tvData.CollapseAll();
            // Keeps the selected row in view after the tree expands or collapses.
            if (tvData.SelectedNode != null) tvData.EnsureVisible(tvData.SelectedNode);
        }

        private void CheckCollapseExpandMenuItems()
        {
            tsmiCollapsed.Checked = !expandDataView;
            tsmiExpanded.Checked = expandDataView;
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopySelectionAsText();
        }

        /// <summary>
        /// One line per selected node and one tab after every column value, in the grid's column
        /// order. Values are asked for with the ForClipboard reason.
        /// </summary>
        private void CopySelectionAsText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (TreeNodeAdv tn in tvData.SelectedNodes)
            {
                foreach (TreeColumn tc in tvData.Columns)
                {
                    sb.Append((tn.Tag as NodeHelper).GetValue((tc.Tag as ColumnHelper).ReportColumn, NodeGetValueReason.ForClipboard));
                    sb.Append('\t');
                }
                sb.AppendLine();
            }

            Clipboard.SetText(sb.ToString(), TextDataFormat.Text);
        }

        /// <summary>
        /// Opens a page setup dialog from the printer's default page settings overlaid with the
        /// template's paper size, orientation and margins. On OK they are written back and the
        /// template stops using default page settings.
        /// </summary>
        private void btnPageSetup_Click(object sender, EventArgs e)
        {
            PageSetupDialog dlg = new PageSetupDialog();
            dlg.PageSettings = new System.Drawing.Printing.PrinterSettings().DefaultPageSettings;
            dlg.PageSettings.PaperSize = template.PaperSize;
            dlg.PageSettings.Landscape = template.PageOrientation == PageOrientation.Landscape;
            // In metric regions each margin goes through SysUtils.InchesToMillimeters and is
            // multiplied by 10 before reaching the dialog. Otherwise a clone of the template's
            // margins is passed.
            if (System.Globalization.RegionInfo.CurrentRegion.IsMetric)
                dlg.PageSettings.Margins = new System.Drawing.Printing.Margins(
                    SysUtils.InchesToMillimeters((float)template.Margins.Left) * 10,
                    SysUtils.InchesToMillimeters((float)template.Margins.Right) * 10,
                    SysUtils.InchesToMillimeters((float)template.Margins.Top) * 10,
                    SysUtils.InchesToMillimeters((float)template.Margins.Bottom) * 10);
            else
                dlg.PageSettings.Margins = (System.Drawing.Printing.Margins)template.Margins.Clone();
            
            new System.Drawing.Printing.PageSettings();
            if (dlg.ShowDialog() != DialogResult.OK)
                return;

            template.PaperSize = dlg.PageSettings.PaperSize;
            template.Margins = (System.Drawing.Printing.Margins)dlg.PageSettings.Margins.Clone();
            template.PageOrientation = dlg.PageSettings.Landscape ? PageOrientation.Landscape : PageOrientation.Portrait;
            // Keeps the orientation combo in step with the orientation chosen in the dialog.
            cbOrientation.SelectedItem = template.PageOrientation;
            template.UseDefaultPageSettings = false;
            Modified = true;

        }

        private void tvElements_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // if a group is Checked, all group members will be checked as well.
            if (e.Node.Tag is ElementCategory)
            {
                foreach (TreeNode node in e.Node.Nodes)
                    node.Checked = e.Node.Checked;
            }
        }

        /// <summary>
        /// Only elements visible for selection qualify. An element without an extender class may
        /// appear as one column only. One with an extender may be added while it has at most 5
        /// columns, so at most 6. Example: 5 existing columns allow a 6th, 6 block a 7th.
        /// </summary>
        private bool CanAddElement(Element element)
        {
            if (element == null || (element.Visibility & ElementVisibility.Selection) == 0)
                return false;

            int count = Template.PlainColumns.Where(c => c.Element == element).Count();
            if (count > 0 && string.IsNullOrEmpty(element.ExtenderClassName))
                return false;
            if (count > 5 && !string.IsNullOrEmpty(element.ExtenderClassName))
                return false;
            return true;
        }

        /// <summary>
        /// index is a position in the grid, whose columns include grouped ones; the grouped count
        /// is subtracted to get the position in PlainColumns. A position inside the grouped area,
        /// or -1, appends. Example: 2 grouped columns, drop at grid index 4, insert at PlainColumns
        /// index 2.
        /// </summary>
        private ReportColumn InsertColumn(int index, Element element)
        {
            if (!CanAddElement(element))
                return null;

            ReportColumn column = new ReportColumn(element, template);
            tvData.BeginUpdate();
            try
            {
                int groupedCount = tvData.Columns.Where(c => c.Helper() != null && c.Helper().ReportColumn.Grouped).Count();
                if (index - groupedCount < 0)
                {
                    index = -1;
                    groupedCount = 0;
                }
                if (index != -1)
                    template.PlainColumns.Insert(index - groupedCount, column);
                else
                    template.PlainColumns.Add(column);
                // The builder gets the grid index, or -1 when appending, so the new column appears
                // without a full reload.
                SetModifiedWithRefresh();
                builder.InsertColumn(index, column, tvData);
                return column;
            }
            finally
            {
                tvData.EndUpdate();
            }
        }

        /// <summary>
        /// Adds the selected tree element as a column at the end; a category node gives a null
        /// element, which CanAddElement rejects.
        /// </summary>
        private void btnAddFields_Click(object sender, EventArgs e)
        {
            if (tvElements.SelectedNode == null)
            {
                MessageBox.Show("Please, select a column from the list above", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Element element = tvElements.SelectedNode.Tag as Element;
            InsertColumn(-1, element);
        }

        /// <summary>
        /// Any mouse button selects the node under the pointer, but only the left button records
        /// the drag start.
        /// </summary>
        private void tvElements_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                elementClickedLocation = e.Location;
            TreeNode node = tvElements.GetNodeAt(e.Location);
            if (node != null)
                tvElements.SelectedNode = node;
        }

        /// <summary>
        /// Drags only a node that holds an Element; category nodes start no drag.
        /// </summary>
        private void tvElements_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (tvElements.SelectedNode == null)
                    return;
                Size sz = SystemInformation.DragSize;
                if ((Math.Abs(e.X - elementClickedLocation.X) > sz.Width / 2) ||
                    (Math.Abs(e.Y - elementClickedLocation.Y) > sz.Height / 2))
                {
                    List<Element> elements = new List<Element>();
                    if (tvElements.SelectedNode.Tag is Element)
                        elements.Add(tvElements.SelectedNode.Tag as Element);
                    if (elements.Count > 0)
                        DoDragDrop(elements, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// Default drawing, plus one tick image to the right of the text for each column using the
        /// element, 4 pixels apart. Example: 3 columns put ticks at 2, 6 and 10 pixels past the
        /// text.
        /// </summary>
        private void tvElements_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
            Element element = e.Node.Tag as Element;
            if (element != null)
            {
                int count = Template.PlainColumns.Where(c => c.Element == element).Count();
                for (int i = 0; i < count; i++)
                    e.Graphics.DrawImage(Resources.Tick, new Point(e.Bounds.Left + e.Bounds.Width + 2 + i * 4, e.Bounds.Top + 4));
            }
        }

        /// <summary>
        /// Clearing and restoring the selection raises AfterSelect again so the node and hint are
        /// redrawn after the column count changes.
        /// </summary>
        private void InvalidateSelectedElement()
        {
            TreeNode node = tvElements.SelectedNode;
            tvElements.SelectedNode = null;
            tvElements.SelectedNode = node;
        }

        /// <summary>
        /// Toggles the element: if a column already uses it, that column is removed without needing
        /// a data refresh; otherwise a column is appended.
        /// </summary>
        private void tvElements_DoubleClick(object sender, EventArgs e)
        {
            Element element = tvElements.SelectedNode.Tag as Element;
            if (Template.PlainColumns.FindColumnByElement(element) != null)
            {
                ReportColumn column = template.PlainColumns.FindColumnByElement(element);
                tvData.RemoveColumn(new ReportDataView.TreeColumnProprtiesEventArgs(ReportDataView.ChangeType.Removed, column, ReportDataView.RefreshMethod.NotRequired));
                InvalidateSelectedElement();
                Modified = true;
                return;
            }
            if (InsertColumn(-1, element) != null)
                InvalidateSelectedElement();
        }

        /// <summary>
        /// Refills every group-by combo from the report type's groupable elements, then selects the
        /// current grouping.
        /// </summary>
        void SetGroupingToUI()
        {
            foreach (ComboBox cb in groupByCombos)
                FillGroupByCombo(cb);
            ShowGroupByColumns();
        }

        /// <summary>
        /// Puts grouped columns with Grouping visibility into the combos in order and stops once
        /// all four are filled. Columns after the fourth are not shown.
        /// </summary>
        void ShowGroupByColumns()
        {
            int i = 0;
            foreach (ReportColumn column in Template.GroupedColumns)
                if ((column.Element.Visibility & ElementVisibility.Grouping) != 0)
                {
                    groupByCombos[i++].SelectedItem = column.Element;
                    if (i > groupByCombos.Length - 1)
                        break;
                }
        }

        /// <summary>
        /// Rebuilds GroupedColumns from the combos in order. An element picked in more than one
        /// combo is added once, and empty values are hidden in grouped columns.
        /// </summary>
        void GroupByCombosToReportTemplate()
        {
            Template.GroupedColumns.Clear();
            foreach (ComboBox cb in groupByCombos)
            {
                Element e = cb.SelectedItem as Element;
                if (e != null && Template.GroupedColumns.FindColumnByElement(e) == null)
                {
                    ReportColumn rc = new ReportColumn(e, Template);
                    rc.Grouped = true;
                    rc.ShowEmptyValues = false;

                    // A grouped column takes its display format from any existing column of the
                    // same element.
                    ReportColumn auxiliaryColumn = Template.AllColumns.FindColumnByElement(e);
                    if (auxiliaryColumn != null)
                        rc.DisplayFormat = auxiliaryColumn.DisplayFormat;
                    Template.GroupedColumns.Add(rc);
                }
            }
        }

        private void cbGroupBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while SetGroupingToUI fills the combos, since that raises this event.
            if (silentMode.IsSilent)
                return;
            GroupByCombosToReportTemplate();
            SetModifiedWithRefresh();
        }

        /// <summary>
        /// With current data the preview opens at once; otherwise a refresh runs and opens the
        /// preview when it completes.
        /// </summary>
        private void actPreview_Execute(object sender, EventArgs e)
        {
            if (PendingRefresh == ReportDataView.RefreshMethod.NotRequired)
                OpenPreviewWindow();
            else
                RefreshResultTable(true);
        }

        /// <summary>
        /// The builder renders into the new window's preview control, and the window is shown only
        /// if BuildReportPreview succeeds.
        /// </summary>
        private void OpenPreviewWindow()
        {
            Cyronex.UI.Preview.PreviewForm f = new Cyronex.UI.Preview.PreviewForm();
            f.WindowState = FormWindowState.Maximized;
            f.Tag = Template;
            f.Text = Template.Name;
            builder.PreviewControl = f.PreviewControl;
            if (builder.BuildReportPreview())
            {
                f.PreviewControl.Report.FileName = Template.Name;
                f.Show(DockPanel);
            }
        }

        
        #region Report Output
        /// <summary>
        /// Each ReportView flag in the template ticks its matching box.
        /// </summary>
        void SetReportOutputToUI()
        {
            chbDetailsCollapsed.Checked = (Template.ReportViews & ReportView.DetailCollapsed) > 0;
            chbDetailsExpanded.Checked = (Template.ReportViews & ReportView.DetailExpanded) > 0;
            chbSummary.Checked = (Template.ReportViews & ReportView.Summary) > 0;
            chbChart.Checked = (Template.ReportViews & ReportView.Chart) > 0;
        }
        /// <summary>
        /// Combines the boxes into flags. Example: collapsed details and chart ticked give
        /// DetailCollapsed | Chart.
        /// </summary>
        void GetReportOutputFromUI()
        {
            Template.ReportViews =
                (chbDetailsCollapsed.Checked ? ReportView.DetailCollapsed : 0) |
                (chbDetailsExpanded.Checked ? ReportView.DetailExpanded : 0) |
                (chbSummary.Checked ? ReportView.Summary : 0) |
                (chbChart.Checked ? ReportView.Chart : 0);
        }
        /// <summary>
        /// The two detail modes exclude each other: ticking one unticks the other, though both may
        /// be unticked.
        /// </summary>
        private void chbDetailsCollapsed_CheckedChanged(object sender, EventArgs e)
        {
            if (IsSilent)
                return;
            if (chbDetailsCollapsed.Checked)
                chbDetailsExpanded.Checked = false;
            GetReportOutputFromUI();
            Modified = true;
        }

        private void chbDetailsExpanded_CheckedChanged(object sender, EventArgs e)
        {
            if (IsSilent)
                return;
            if (chbDetailsExpanded.Checked)
                chbDetailsCollapsed.Checked = false;
            GetReportOutputFromUI();
            Modified = true;
        }

        /// <summary>
        /// Shared by the Summary and Chart boxes; the chart controls are enabled only while Chart
        /// is ticked.
        /// </summary>
        private void chbSummary_CheckedChanged(object sender, EventArgs e)
        {
            if (IsSilent) return;
            GetReportOutputFromUI();
            EnDisableChartControls();
            Modified = true;
        }

        /// <summary>
        /// Chart types whose names contain "stacked" are left out, and the first remaining type is
        /// selected.
        /// </summary>
        void FillChartTypeCombo()
        {
            cbChartType.BeginUpdate();
            try
            {
                cbChartType.Items.Clear();

                foreach (ChartType type in Enum.GetValues(typeof(ChartType)))
                    if (type.ToString().ToLower().Contains("stacked") == false) // We provide support for Clustered only
                        cbChartType.Items.Add(type);

                Debug.Assert(cbChartType.Items.Count > 0);
                cbChartType.SelectedIndex = 0;
            }

            finally
            {
                cbChartType.EndUpdate();
            }
        }
        /// <summary>
        /// Lists one entry for each checked, non-label footer aggregate of each plain column. The
        /// previous choice is re-selected by its formatted name because the rebuild replaces the
        /// item objects.
        /// </summary>
        private void FillChartYCombo()
        {
            AxisYItem item = cbChartYAxis.SelectedItem as AxisYItem;

            cbChartYAxis.BeginUpdate();
            try
            {
                cbChartYAxis.Items.Clear();
                foreach (ReportColumn column in template.PlainColumns)
                {
                    foreach (AggregateFunction a in column.Footer.Checked())
                        if (a.Type != AggregateFunctions.Label)
                            cbChartYAxis.Items.Add(new AxisYItem(a, column));
                }

                if (item != null)
                {
                    foreach (AxisYItem i in cbChartYAxis.Items)
                        if (i.GetFormatted() == item.GetFormatted())
                            cbChartYAxis.SelectedItem = i;
                }

            }

            finally
            {
                cbChartYAxis.EndUpdate();
            }
        }
        /// <summary>
        /// Runs silently so the selection changes made here are not taken as user edits. The Y-axis
        /// item is chosen by matching column and aggregate references.
        /// </summary>
        void LoadChartControls()
        {
            silentMode.Begin();
            try
            {
                FillChartYCombo();
                cbChartType.SelectedItem = template.Chart.Type;
                foreach (AxisYItem axis in cbChartYAxis.Items)
                    if (axis.Column == template.Chart.ColumnY && axis.Aggregate == template.Chart.AggregateY)
                    {
                        cbChartYAxis.SelectedItem = axis;
                        break;
                    }
            }
            finally
            {
                silentMode.End();
            }
        }
        /// <summary>
        /// Shared by the type and Y-axis combos, so either change rewrites the whole chart setting.
        /// The Y column is looked up again by its call summary alias.
        /// </summary>
        private void cbChartYAxis_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (template == null)
                return;
            Debug.Assert(template.Chart != null);
            template.Chart.Type = (ChartType)cbChartType.SelectedItem;
            if (cbChartYAxis.SelectedItem != null)
            {
                string columnAlias = ((AxisYItem)cbChartYAxis.SelectedItem).Column.CallSummaryColumnAlias;
                template.Chart.ColumnY = template.PlainColumns.FindColumnByAlias(columnAlias);
                template.Chart.AggregateY = ((AxisYItem)cbChartYAxis.SelectedItem).Aggregate;
            }
            template.Chart.Verified();
            Modified = true;
        }

        void EnDisableChartControls()
        {
            bool en = chbChart.Checked;
            lChartType.Enabled = en;
            cbChartType.Enabled = en;
            lChartValues.Enabled = en;
            cbChartYAxis.Enabled = en;
        }
        #endregion

        /// <summary>
        /// Combo item pairing an aggregate with its column; ToString gives the shown title and
        /// GetFormatted a name used to match items across rebuilds.
        /// </summary>
        private class AxisYItem
        {
            public AggregateFunction Aggregate;
            public ReportColumn Column;

            public AxisYItem(AggregateFunction a, ReportColumn c)
            {
                Aggregate = a; Column = c;
            }
            public override string ToString()
            {
                if (Aggregate != null && Column != null)
                    return Aggregate.GetColumnTitle(Column.DisplayName);
                return base.ToString();
            }
            public string GetFormatted()
            {
                if (Aggregate != null && Column != null)
                    return Aggregate.DecorateSummaryColumnName(Column.Name);
                return string.Empty;
            }
        }

        string CurrentPath { get { return Path.GetDirectoryName(Template.CurrentPath); } }
        string CurrentTemplateExt { get { return Path.GetExtension(Template.CurrentPath); } }

        /// <summary>
        /// Proposes the first "name (i)" with i from 1 that has no file in the template's folder.
        /// Example: with "Calls (1)" present it offers "Calls (2)". Returns what the user enters,
        /// checked by CheckFileNameDelegate.
        /// </summary>
        string RequestUniqueFileName()
        {
            string fileName = string.Empty;
            
            for(int i = 1; ; i++)
            {
                string newName = Path.GetFileNameWithoutExtension(Template.CurrentPath);
                fileName = string.Format("{0}\\{1} ({2}){3}", CurrentPath, newName, i, CurrentTemplateExt);

                if (!File.Exists(fileName))
                    break;
            }
            return Cyronex.UI.Dialogs.InputBox.Show(actSaveAs.Text, "Input new file name", Path.GetFileNameWithoutExtension(fileName), CheckFileNameDelegate);
        }

        /// <summary>
        /// The name is made valid first; false means an existing file was found and the user
        /// declined to overwrite it.
        /// </summary>
        bool CheckFileNameDelegate(string filename)
        {
            filename = SysUtils.MakeValidFileName(filename);
            if (File.Exists(CurrentPath + "\\" + filename + CurrentTemplateExt) && MessageBox.Show("File " + filename + " already exists. Overwrite?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return false;
            return true;
        }
        
        /// <summary>
        /// An empty result means the input was cancelled. An existing target is deleted before
        /// saving, and the caption shows the new name.
        /// </summary>
        private void actSaveAs_Execute(object sender, EventArgs e)
        {
            string fileName = RequestUniqueFileName();
            if (string.IsNullOrEmpty(fileName))
                return;
            fileName = CurrentPath + "\\" + SysUtils.MakeValidFileName(fileName) + CurrentTemplateExt;

            if (File.Exists(fileName))
                File.Delete(fileName);
            Template.SaveAs(fileName, true);
            Text = "Edit: " + Path.GetFileNameWithoutExtension(fileName);
		}

        /// <summary>
        /// Complete conditions start the background load. Where no load starts (incomplete
        /// conditions, or no grouped columns) an empty builder lets the grid show the columns, and
        /// the refresh is left pending.
        /// </summary>
        private void EditReportForm_Shown(object sender, EventArgs e)
        {
            if (Template.CheckConditions())
                RefreshResultTable(false);
            if (threadContext == null)
            {
                PendingRefresh = ReportDataView.RefreshMethod.FullRefresh;
                builder = new ReportBuilder(Template);
                RefreshDataView();
            }
        }

        /// <summary>
        /// Shared by all five display boxes, so each click copies all five into the template.
        /// </summary>
        private void chbTemplateProperties_Click(object sender, EventArgs e)
        {
            Template.ShowPageNumbers = chbShowPageNumbers.Checked;
            Template.ShowPrintDate = chbShowPrintDate.Checked;
            Template.ShowReportName = chbShowReportName.Checked;
            Template.ShowTableHeadersOnEachPage = chbShowTableHeadersOnEachPage.Checked;
            Template.ShowEmptyLines = chbShowEmptyLines.Checked;
            Modified = true;
        }

        private void tvData_Changed(object sender, ReportDataView.TreeColumnProprtiesEventArgs e)
        {
            tvElements.Invalidate();    // Forces refresh after removal
            if(e.RefreshMethod == ReportDataView.RefreshMethod.FullRefresh)
                SetModifiedWithRefresh();       // Changed, PendingRefresh
            else
                Modified = true;                // sets Changed bit only

            // For a single-column change with no full refresh pending, only that column is
            // reloaded, resized and the header height recomputed.
            if (e.RefreshMethod == ReportDataView.RefreshMethod.ThisColumn && 
                PendingRefresh != ReportDataView.RefreshMethod.FullRefresh)
            {
                builder.RefreshColumnsData(new ReportColumn[] { e.ReportColumn });
                tvData.AutoSizeColumn(tvData.GetTreeColumn(e.ReportColumn), ColumnAutoResizeStyle.Both);
                tvData.ColumnHeaderHeight = tvData.CalcHeaderAutoHeight();
            }
        }

        /// <summary>
        /// Accepts the drag as a move when at least one dragged element could still be added as a
        /// column.
        /// </summary>
        private void tvData_DragEnter(object sender, DragEventArgs e)
        {
            List<Element> list = e.Data.GetData(typeof(List<Element>)) as List<Element>;
            if (list != null)
            {
                bool valid = false;
                foreach (Element element in list)
                    if (CanAddElement(element))
                    {
                       valid = true;
                       break;
                    }
                e.Effect = valid ? DragDropEffects.Move : DragDropEffects.None;
            }
        }

        /// <summary>
        /// Elements are inserted at the grid index of the column under the pointer, or appended
        /// when no column is there.
        /// </summary>
        private void tvData_DragDrop(object sender, DragEventArgs e)
        {
            TreeColumn tc = tvData.GetColumnAt(tvData.PointToClient(new Point(e.X,e.Y)));
            int index = tc == null ? -1 : tc.Index;
            if (e.Data.GetData(typeof(List<Element>)) != null)
            {
                foreach (Element element in ((List<Element>)e.Data.GetData(typeof(List<Element>))).Where(el => CanAddElement(el)))
                    InsertColumn(index, element);
            }
            tvElements.Invalidate();
        }

        private void refreshPanel1_RefreshClicked(object sender, EventArgs e)
        {
            RefreshResultTable(false);
        }
        
        /// <summary>
        /// In debug mode, Alt-clicking a grid cell whose header cell names a reference column opens
        /// a new editor on the CDR template from the settings. It filters to the referenced session
        /// ids and copies this report's global date frame.
        /// </summary>
        private void tvData_NodeMouseClick(object sender, TreeNodeAdvMouseEventArgs e)
        {
			if (!GD.IsDebugMode) { return; }	// only in debug mode.
			if ((e.ModifierKeys & Keys.Alt) != Keys.Alt) { return; } // do this only if alt key is down

			TreeNodeAdv node = tvData.GetNodeAt(e.Location);
			TreeColumn col = tvData.GetColumnAt(new Point(e.X, 3));	// 3rd pixel is certainly the header
			if(node == null || node.Helper() == null || col == null || col.Helper() == null) { return; }

			int xInCell = e.Location.X - tvData.GetColumnX(col);	// x coordinate inside the cell
			ColumnHeaderCell cell = node.Helper().GetExtenderCellAt(col.Helper().ReportColumn, col.Width, xInCell);

			if(cell == null || String.IsNullOrEmpty(cell.RefColumnName)) { 
				// this cell does not have a Session ID reference column
				return;
			}
			else {
				SmartRow srow = node.Helper().Row;
				if (srow == null) { return; }
				int iColRef = srow.Table.Columns.IndexOf(cell.RefColumnName);	// column index of RefColumnName
				if (iColRef == -1) { return; }

				ExternalReferences refs = srow[cell.RefColumnName] as ExternalReferences;
				if (refs == null || refs.Count == 0) { return; }	// no references

				// open CDR_Report with SessionID defined in refs
				string cdrRef = GD.Instance.AppSettings.CdrReference;
				// A CDR path without a drive part is taken as relative to the internal data
				// folder.
				if (!cdrRef.Contains(":\\")) {
					cdrRef = GlobalConstants.InternalDataPath + cdrRef;
				}
				ReportTemplate template = ReportTemplate.CreateFromFile(cdrRef, GD.Instance.Schema);
				template.ClearParameterValues();
				// copy global date range from original report
				template.Conditions.GetGlobalDateFrameClause().Assign(
					Template.Conditions.GetGlobalDateFrameClause()
				);
				// get SESSIONID condition
				ConditionClause cc = template.Conditions.FindConditionRecurs(o => o.Element.Name == "SESSIONID");
				if (cc == null) { return; }
				// set operator and value
				cc.Operator = cc.Element.Type.Operators.Find(op => op.Name == "oneOf");
				if (cc.Values == null) { cc.Values = new ValueList(cc); }
				// All ids go in as one comma-joined value. Example: ids 12 and 15 give "12,15".
				cc.Values.Add(string.Join(",", refs.Select(id => id.ToString()).ToArray()));

				EditReportForm f = new EditReportForm();
				f.Template = template;
				f.Show(DockPanel);
			}
        }
        private void tvData_NodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
        {
        }

        /// <summary>
        /// Checks run in order: not silent, conditions complete, then BeforeReportGeneration, at
        /// least one grouped column, and no load already running. Only then is the form locked and
        /// a new builder started in the background. The current builder stays in use until the load
        /// succeeds.
        /// </summary>
        private void RefreshResultTable(bool openPreviewWindow) 
        {
			if (IsSilent)
                return;

            Logger.Log();

            if (!Template.CheckConditions())
            {
                MessageBox.Show(strSpecifyConditions, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Template.BeforeReportGeneration();

            if (Template.GroupedColumns.Count == 0)
            {
                MessageBox.Show(strSpecifyGrouping, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (threadContext != null && threadContext.RetrieveDataWorker != null)
            {
                Logger.Info("Thread is busy");
                return;
            }
            
            updateIcon(Resources.Refresh);
            
            EnableForm(false);
            refreshPanel.Visible = false;
            loadingPanel.Visible = true;
            
            threadContext = new RetrieveDataContext();
            threadContext.Builder = new ReportBuilder(Template);
            threadContext.OpenPreviewWindow = openPreviewWindow;

            threadContext.RetrieveDataWorker = new BackgroundWorker();
            threadContext.RetrieveDataWorker.DoWork += new DoWorkEventHandler(retrieveDataWorker_DoWork);
            threadContext.RetrieveDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(retrieveDataWorker_RunWorkerCompleted);
            threadContext.RetrieveDataWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Shared by the UI thread, which creates it, and the worker, which sets Success.
        /// </summary>
        private class RetrieveDataContext
        {
            public ReportBuilder Builder { get; set; }
            public bool Success { get; set; }
            public BackgroundWorker RetrieveDataWorker { get; set; }
            public bool OpenPreviewWindow { get; set; }
        }

        /// <summary>
        /// Runs on the worker thread; exceptions other than CanceledException reach the completed
        /// handler through e.Error.
        /// </summary>
        private void retrieveDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (Thread.CurrentThread.Name == null)
                Thread.CurrentThread.Name = "ReportWorker";
            Logger.Info("Edit report");

			try
			{
                threadContext.Success = threadContext.Builder.RetrieveDataFromDB();
			}
			catch (MXreport.ReportEngines.CanceledException)
			{
				e.Cancel = true;
                threadContext.Success = false;
			}
		}

       
        /// <summary>
        /// Runs on the UI thread. An error is reported and the old builder kept. A cancel or
        /// failure leaves a full refresh pending, using the new builder only if none existed.
        /// Success swaps in the new builder, clears the pending refresh, fills the grid and opens a
        /// requested preview.
        /// </summary>
        private void retrieveDataWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Logger.Log();
            try
            {
                if (e.Error != null)
                {
                    Logger.Error("Report generation error (retrieving data): " + e.Error.ToString());
                    ErrorMessageBox.Show("Retrieve Data from DB failed:\r\n\r\n" + e.Error.Message);
                    return;
                }
                if (e.Cancelled || !threadContext.Success)
                {
                    PendingRefresh = ReportDataView.RefreshMethod.FullRefresh;
                    if (builder == null)
                    {
                        builder = threadContext.Builder;
                        RefreshDataView();
                    }
                    return;
                }
                builder = threadContext.Builder;
                
                PendingRefresh = ReportDataView.RefreshMethod.NotRequired;

                RefreshDataView();
                if(threadContext.OpenPreviewWindow)
                    OpenPreviewWindow();
            }
            finally
            {
                // The finally block always clears the worker, so RefreshResultTable accepts the
                // next request, and it re-enables the form.
                loadingPanel.Visible = false;
                threadContext.RetrieveDataWorker = null;
                EnableForm(true);
                updateIcon(Resources.Edit);
            }
        }
        
        /// <summary>
        /// Sets the window icon from the bitmap, then changes Text and restores it so the title is
        /// assigned again after the icon changes.
        /// </summary>
        private void updateIcon(Bitmap bitmap)
        {
            Icon = System.Drawing.Icon.FromHandle(bitmap.GetHicon());
            string saveText = Text;
            Text += " ";
            Text = saveText;
        }
        /// <summary>
        /// Asks the running builder to cancel. If RetrieveDataFromDB then throws CanceledException,
        /// the load ends as cancelled.
        /// </summary>
        private void loadingPanel_CancelClicked(object sender, EventArgs e)
        {
            if (threadContext != null)
            {
                threadContext.Builder.Cancel();
            }
        }

        /// <summary>
        /// The hint panel shows only for elements that have a description.
        /// </summary>
        private void tvElements_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Element element = e.Node.Tag as Element;
            if (element == null || string.IsNullOrEmpty(element.Description))
            {
                pnlElementHint.Visible = false;
                return;
            }
            lblElementInfoName.Text = element.DisplayName;
            lblElementInfo.Text = element.Description;
            pnlElementHint.Visible = true;
        }
        
        /// <summary>
        /// True when nothing is unsaved. Otherwise the user must agree to save first; Cancel
        /// returns false and stops the caller.
        /// </summary>
        private bool ConfirmSaveBeforeContinue()
        {
            if (!Modified)
                return true;
            if (MessageBox.Show("Report template was modified. You need to save changes before proceeding. " + Environment.NewLine + Environment.NewLine + "Do you want to save changes now?", Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return false;
            Save();
            return true;
        }

        private void addNewTaskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ScheduleReport();
        }

        /// <summary>
        /// Menu item for a scheduler task, shown as the task and its trigger.
        /// </summary>
        private class TaskItem
        {
            Task task;
            internal Task Task { get { return task; } }
            internal TaskItem(MXreport.Scheduler.Task t)
            {
                task = t;
            }
            public override string ToString()
            {
                return task.ToString() + " - " + task.TriggerAsString();
            }
        }

        private enum ElementManipulator
        {
            Columns = 0,
            Conditions = 1,
        }

        private void ScheduleReport()
        {
            ScheduleReport(null);
        }

        /// <summary>
        /// Scheduling works from the saved file, so unsaved edits must be saved or the action is
        /// dropped.
        /// </summary>
        private void ScheduleReport(Task t)
        {
            if(!ConfirmSaveBeforeContinue())
                return;
            SchedulerUtils.ScheduleReport(t, new [] {Template.CurrentPath});
        }

        /// <summary>
        /// The schedule menu is rebuilt each time it opens, passing the save check for its items to
        /// use.
        /// </summary>
        private void scheduleReportButton_DropDownOpening(object sender, EventArgs e)
        {
            SchedulerUtils.GenerateScheduleMenu(scheduleReportButton, new[] {Template.CurrentPath}, ConfirmSaveBeforeContinue);
        }

        /// <summary>
        /// Builds the Windows HTML clipboard format: a header of byte offsets, then the page with
        /// fragment markers. Formatting the header with zeros first gives its true length, because
        /// every offset is padded to six digits. Offsets count UTF-8 bytes.
        /// </summary>
        private static void CopyHtmlToClipBoard(string html)
        {
            Encoding enc = Encoding.UTF8;

            string header;
            header = "Version:0.9\r\nStartHTML:{0:000000}\r\nEndHTML:{1:000000}\r\nStartFragment:{2:000000}\r\nEndFragment:{3:000000}\r\n";
            string hstart;
            hstart = "<html>\r\n<head>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=" +
                enc.WebName + "\">\r\n<title>HTML clipboard</title>\r\n</head>\r\n<body>\r\n<!--StartFragment-->";
            string hend;
            hend = "<!--EndFragment-->\r\n</body>\r\n</html>\r\n";

            string cbdata = string.Format(header, 0, 0, 0, 0);
            int startHTML = enc.GetByteCount(cbdata);
            int startFragment = startHTML + enc.GetByteCount(hstart);
            int endFragment = startFragment + enc.GetByteCount(html);
            int endHTML = endFragment + enc.GetByteCount(hend);

            Clipboard.SetText(String.Format(header, startHTML, endHTML, startFragment, endFragment) + hstart + html + hend, TextDataFormat.Html);
        }

        private void copyAsHtmlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopySelectionAsHtml();
        }

        /// <summary>
        /// Copies the selected grid rows as an HTML table with a header.
        /// </summary>
        private void CopySelectionAsHtml()
        {
            StringBuilder html = new StringBuilder();
            html.AppendLine("<table>");
            BuildHtmlTableHeader(html);
            BuildHtmlTableBody(html);
            html.AppendLine("</table>");
            CopyHtmlToClipBoard(html.ToString());
        }

        /// <summary>
        /// Values use the same tab-joined text as the plain-text copy; each tab-separated part
        /// becomes its own cell, escaped.
        /// </summary>
        private void BuildHtmlTableBody(StringBuilder html)
        {
            html.AppendLine("<tbody>");
            foreach (TreeNodeAdv tn in tvData.SelectedNodes)
            {
                html.AppendLine("<tr>");
                foreach (TreeColumn tc in tvData.Columns)
                {
                    string[] arr = (tn.Tag as NodeHelper).GetValue((tc.Tag as ColumnHelper).ReportColumn, NodeGetValueReason.ForClipboard).Split('\t');
                    foreach (string a in arr)
                    {
                        html.Append(string.Format("<td>{0}</td>", SecurityElement.Escape(a)));
                    }
                }
                html.AppendLine("</tr>");
            }
            html.AppendLine("</tbody>");
        }

        /// <summary>
        /// Builds one header row per level from GetHeaderRowCount. Extender columns skip levels
        /// past their depth, and each cell's colspan is the last row's cell count divided by this
        /// row's. The last row gets rowspan equal to the remaining levels. Example: 1 then 3 cells
        /// with 3 levels give colspan 3, then colspan 1 with rowspan 2.
        /// </summary>
        private void BuildHtmlTableHeader(StringBuilder html)
        {
            html.AppendLine("<thead>");
            html.AppendLine("<tr>");
            int count = GetHeaderRowCount();
            for (int i = 0; i < count; i++)
            {
                html.Append("<tr>");
                foreach (TreeColumn column in tvData.Columns)
                {
                    ReportColumn rc = column.Helper().ReportColumn;
                    if (rc.Extender == null)
                    {
                        html.AppendLine(string.Format("<td>{0}</td>", column.Header));
                    }
                    else
                    {
                        if (i > rc.Extender.HeaderRows.Count - 1) continue;

                        int colspan = rc.Extender.HeaderRows.Last().Cells.Count;
                        ColumnHeaderRow headerRow = rc.Extender.HeaderRows[i];

                        string rowspan = string.Empty;
                        if (i == rc.Extender.HeaderRows.Count - 1) rowspan = string.Format("rowspan=\"{0}\"", count - i);
                        for (int j = 0; j < headerRow.Cells.Count; j++)
                            html.Append(string.Format("<th align=\"center\" valign=\"middle\" colspan=\"{0}\" {1}>{2}</th>",
                                colspan / headerRow.Cells.Count, rowspan, SecurityElement.Escape(headerRow.Cells[j].Title)));

                    }
                }
                html.Append("</tr>");
            }
            html.AppendLine("</tr>");

            html.AppendLine("</thead>");
        }

        /// <summary>
        /// Edits only the clause the condition list reports as selected.
        /// </summary>
        private void actEditClause_Execute(object sender, EventArgs e)
        {
            if (lbConditions.SelectedClause != null)
            {
                lbConditions.EditClause(lbConditions.SelectedClause);
            }
        }

        /// <summary>
        /// Fires for both the radio that clears and the one that sets. The two flags are read
        /// straight from the buttons, so cradle to grave leaves both false.
        /// </summary>
        private void chbCallSessionFilterChanged(object sender, EventArgs e)
        {
            if (IsSilent) return;

            CDRReportTemplate t = Template as CDRReportTemplate;
            t.ExactMatchSessionsOnly = rbExactMatchOnly.Checked;
            t.SkipTillTheCallHitTheGroup = rbCallGroupOnwards.Checked;

            SetModifiedWithRefresh();
        }

        /// <summary>
        /// User collapses are cancelled so the fields tree, filled fully expanded, stays open.
        /// </summary>
        private void tvElements_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Action == TreeViewAction.Collapse)
            {
                e.Cancel = true;
            }
        }
    }
}
