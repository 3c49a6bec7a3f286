/*
 * Edits a scheduled report task in a modal dialog. SetToUI clones the given task into the working
 * Task and loads every control from it. The user then changes the trigger, reports, conditions and
 * outputs, and btnOK_Click validates before setting DialogResult.OK so the caller can copy the
 * result into a task with GetFromUI. The silentMode counter and the Modified property work
 * together: while SetToUI loads, change handlers return early and Modified ignores writes;
 * otherwise each edit sets Modified, which enables OK and refreshes dependent controls. Choosing a
 * secured MX connection opens a MySQL proxy held in sManager, which Cleanup disposes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using MXreport.InternalClasses;
using MXreport.TemplateElements;
using MXreport.Types;
using MXreport.Types.CustomReportParameter;
using MXreport.ValueEditors;
using Cyronex.ReportBuilder.UI;
using Cyronex.UI.Preview;
using Cyronex.Utils;
using Cyronex.Utils.Logger;
using DayOfWeek = System.DayOfWeek;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;

namespace MXreport.Scheduler.Forms
{
    public partial class TaskEditor : Form, IEditorForm<Task>
    {
        /// <summary>
        /// Holds the proxy opened for the last secured, non-current connection chosen in
        /// cbConnections; replaced on each such selection and released by Cleanup.
        /// </summary>
        private SecurityManager sManager;
        /// <summary>
        /// Used as a combo index, not a count: AdjustTriggerDayCombo selects the item at index 31
        /// of the day-of-month list as the monthly default.
        /// </summary>
        private const int MaxDaysInMonth = 31;
        /// <summary>
        /// Working copy edited by the form; SetToUI stores a clone here so the caller's task stays
        /// untouched until GetFromUI copies values out.
        /// </summary>
        private Task task;
        /// <summary>
        /// Status text for a report whose conditions are complete; CheckReportConditions and
        /// lvReports_DrawSubItem compare the status column against this exact string.
        /// </summary>
        private const string OKStatus = "OK";

        public TaskEditor()
        {
            // Must run first: every control used below is created inside InitializeComponent.
            InitializeComponent();

            // Default output folder is the user's personal documents folder; SetToUI overwrites it
            // when editing an existing task.
            tbLocalFolder.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // Problem on W7: it does not use 24 hour format for time picker.
            dtmTriggerTime.Format = DateTimePickerFormat.Custom;
            // The culture's short time pattern decides 12- or 24-hour display, e.g. "HH:mm" shows
            // 20:00 rather than 8:00 PM.
            dtmTriggerTime.CustomFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            
            // Connection, FTP and network folder combos hold the configuration objects themselves,
            // so SelectedItem can be cast back to MXConnection, FtpServerSettings or
            // NetworkFolderSettings.
            cbConnections.Items.AddRange(MXreport.GD.Instance.SchedulerConfig.MXConnections.ToArray());
            cbFtp.Items.AddRange(MXreport.GD.Instance.SchedulerConfig.FtpServers.ToArray());
            cbNetworkFolder.Items.AddRange(MXreport.GD.Instance.SchedulerConfig.NetworkFolders.ToArray());
            // The date filter items must exist before the periodicity combo is filled, because
            // selecting Daily there raises the handler that looks up a date filter description in
            // cbDateFilter.
            FillDateFilterCombo();
            FillTriggerPeriodicityCombo();
            // With Daily selected and the designer default time of 20:00 (hour 20, not below 12),
            // this picks Yesterday.
            AutoSelectDateFilter();
        }

        /// <summary>
        /// Cleanup all allocated resources.
        /// </summary>
        public void Cleanup()
        {
            Logger.Trace("Dispose sManager");
            // Safe to call repeatedly: the field is nulled after disposal, so a second call does
            // nothing.
            if (sManager != null)
            {
                sManager.Dispose();
                sManager = null;
            }
        }
        private void TaskEditor_Load(object sender, EventArgs e)
        {
        }

        #region UI - Trigger

        /// <summary>
        /// Lists every RelativeDate by its description string; GetReportDateFilter and GetFromUI
        /// turn the selected string back into the enum.
        /// </summary>
        private void FillDateFilterCombo()
        {
            cbDateFilter.Items.Clear();
            // Enum.GetValues includes every member, Unknown among them if defined, so that
            // description is also selectable.
            foreach (RelativeDate value in Enum.GetValues(typeof (RelativeDate)))
            {
                cbDateFilter.Items.Add(value.GetDescription());
            }
        }

        /// <summary>
        /// Descriptions are stored instead of enum values, so GetPeriodicity parses the selected
        /// string back with FromDescription.
        /// </summary>
        private void FillTriggerPeriodicityCombo()
        {
            cbTriggerPeriodicity.BeginUpdate();
            try
            {
                cbTriggerPeriodicity.Items.Clear();
                foreach (TriggerPeriodicity value in Enum.GetValues(typeof (TriggerPeriodicity)))
                {
                    cbTriggerPeriodicity.Items.Add(value.GetDescription());
                }

                // Setting the selection raises SelectedIndexChanged even inside BeginUpdate, which
                // only suppresses painting; with silentMode at 0 this runs
                // cbTriggerPeriodicity_SelectedIndexChanged and fills the day combo.
                cbTriggerPeriodicity.SelectedItem = TriggerPeriodicity.Daily.GetDescription();
            }
            finally
            {
                cbTriggerPeriodicity.EndUpdate();
            }
        }

        private void FillConnectionsCombo()
        {
        }

        private void cbTriggerPeriodicity_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while SetToUI loads, since SetToUI calls AdjustTriggerDayCombo itself and
            // then restores the saved day and date filter.
            if (silentMode != 0) return;
            // Refills the day combo first so AutoSelectDateFilter reads the new default day, not
            // the previous periodicity's selection.
            AdjustTriggerDayCombo();
            AutoSelectDateFilter();
            Modified = true;
        }

        /// <summary>
        /// Suggests the report date filter from the trigger settings; Yesterday is the fallback if
        /// the periodicity matches no case.
        /// </summary>
        private void AutoSelectDateFilter()
        {
            RelativeDate date = RelativeDate.Yesterday;
          
            switch (GetPeriodicity())
            {
                case TriggerPeriodicity.Daily:
                    {
                        // A run before noon covers the current day, a later run the previous one:
                        // 09:30 gives Today, 12:00 or 20:00 gives Yesterday.
                        date = dtmTriggerTime.Value.TimeOfDay.Hours < 12 ? RelativeDate.Today : RelativeDate.Yesterday;
                        break;
                    }
                case TriggerPeriodicity.Weekly:
                    {
                        // Early-week runs report on the previous week, late-week runs on the
                        // current one: the default Friday gives ThisWeek, Tuesday gives LastWeek.
                        switch (GetDayOfWeek())
                        {
                            case DayOfWeek.Monday:
                            case DayOfWeek.Tuesday:
                            case DayOfWeek.Wednesday:
                            case DayOfWeek.Thursday:
                                date = RelativeDate.LastWeek; break;
                            case DayOfWeek.Sunday:
                            case DayOfWeek.Friday:
                            case DayOfWeek.Saturday:
                                date = RelativeDate.ThisWeek; break;
                        }
                        break;
                    }
                case TriggerPeriodicity.Monthly:
                    {
                        // Works on the list position, not on a day value: an index below 23 gives
                        // ThisMonth, otherwise LastMonth, so the default index 31 gives LastMonth.
                        date = cbTriggerDay.SelectedIndex < 23
                                   ? RelativeDate.ThisMonth
                                   : RelativeDate.LastMonth;
                        break;
                    }
            }

            // IndexOf returns -1 if the description is not in the list, which clears the
            // selection.
            cbDateFilter.SelectedIndex = cbDateFilter.Items.IndexOf(date.GetDescription());
        }

        private DayOfWeek GetDayOfWeek()
        {
            // Only the weekly list holds DayOfWeek values; the daily list is empty and the monthly
            // list holds strings, so in those cases Sunday is returned.
            if (cbTriggerDay.SelectedItem is DayOfWeek)
            {
                return (DayOfWeek) cbTriggerDay.SelectedItem;
            }
            else
            {
                return DayOfWeek.Sunday;
            }
        }

        private TriggerPeriodicity GetPeriodicity()
        {
            // Requires a selected periodicity; with none, SelectedItem is null and ToString
            // throws.
            return cbTriggerPeriodicity.SelectedItem.ToString().FromDescription<TriggerPeriodicity>();
        }

        private RelativeDate GetReportDateFilter()
        {
            // Assumes a string item is selected; the items come from FillDateFilterCombo.
            return ((string)cbDateFilter.SelectedItem).FromDescription<RelativeDate>();
        }

        /// <summary>
        /// Rebuilds the day combo for the current periodicity and shows or hides its panel; each
        /// refill selects a default, which raises cbTriggerDay_SelectedIndexChanged.
        /// </summary>
        private void AdjustTriggerDayCombo()
        {
            switch (GetPeriodicity())
            {
                case TriggerPeriodicity.Daily:
                    cbTriggerDay.Items.Clear();
                    pnlTriggerDate.Visible = false;
                    // With the day panel hidden, the time panel is placed just right of the
                    // periodicity panel.
                    pnlTriggerTime.Location = new Point(pnlTriggerPeriodicity.Width + 1, pnlTriggerTime.Location.Y);
                    break;
                case TriggerPeriodicity.Weekly:
                    FillDaysOfWeek();
                    // Works because FillDaysOfWeek stores DayOfWeek values, so the boxed Friday
                    // matches an item by Equals.
                    cbTriggerDay.SelectedItem = DayOfWeek.Friday;
                    pnlTriggerDate.Visible = true;
                    break;
                case TriggerPeriodicity.Monthly:
                    FillDaysOfMonth();
                    // Requires the DayOfMonth list to have at least 32 entries; ComboBox throws
                    // ArgumentOutOfRangeException for an index past the last item.
                    cbTriggerDay.SelectedIndex = MaxDaysInMonth;
                    pnlTriggerDate.Visible = true;
                    break;
            }
        }

        private void FillDaysOfMonth()
        {
            cbTriggerDay.BeginUpdate();
            try
            {
                cbTriggerDay.Items.Clear();
                foreach (DayOfMonth value in Enum.GetValues(typeof (DayOfMonth)))
                {
                    // Monthly items are description strings, read back in GetFromUI with
                    // FromDescription<DayOfMonth>.
                    cbTriggerDay.Items.Add(value.GetDescription());
                }
            } finally
            {
                cbTriggerDay.EndUpdate();
            }
        }

        private void FillDaysOfWeek()
        {
            cbTriggerDay.BeginUpdate();
            try
            {
                cbTriggerDay.Items.Clear();
                // Items are added in enum order, Sunday first, and displayed through their enum
                // names.
                foreach (DayOfWeek value in Enum.GetValues(typeof(DayOfWeek)))
                {
                    cbTriggerDay.Items.Add(value);
                }
            } finally
            {
                cbTriggerDay.EndUpdate();
            }
        }

        private void pnlTriggerTime_Paint(object sender, PaintEventArgs e)
        {

        }

        #endregion UI - Trigger

        #region UI - Report

        public Task Task
        {
            get { return task; }
            set { task = value; }
        }

        /// <summary>
        /// Add report menu
        /// </summary>
        private void btnAddReport_Click(object sender, EventArgs e)
        {
            ReportSelectionForm selectionDlg = new ReportSelectionForm();
            // Deferred query over Task.Reports, so it is re-evaluated on each use and reflects
            // removals and additions made below.
            var currentSelection = Task.Reports.Select(x => x.ReportPath);
            selectionDlg.SetSelectedReports(currentSelection);
            if (selectionDlg.ShowDialog() != DialogResult.OK) return;

            // Reports in the new selection that are not in the task are added and task reports no
            // longer selected are removed; reports in both keep their existing conditions.
            var newSelection = selectionDlg.GetSelectedReports();
            var addedSelection = newSelection.Where(x => !currentSelection.Contains(x.Path));
            // ToArray takes the result before the loop below removes from Task.Reports, which the
            // deferred query enumerates.
            var removedSelection = currentSelection.Where(x => newSelection.FirstOrDefault(r=>r.Path==x)==null).ToArray();
            foreach (var removedReport in removedSelection)
            {
                var config = Task.Reports.FirstOrDefault(x => x.ReportPath == removedReport);
                if (config != null)
                {
                    Task.Reports.Remove(config);
                }
            }

            // Each path is checked against the live task list, so a path already added earlier in
            // this loop is not added again.
            foreach (var item in addedSelection)
            {
                ReportConfig rConfig = new ReportConfig(item.Id, item.Path);

                // Extract custom report parameters?
                if (rConfig.IsCustomReport)
                {
                    // Custom reports get their parameter set from the report file right away, so
                    // btnSetConditions_Click and UpdateAdminReportDateSpan can read it later.
                    rConfig.CustomReportParameters = GD.Instance.ConnectionManager.GetCustomReportFactory().ExtractParameters(rConfig.ReportPath);
                }
                Task.Reports.Add(rConfig);
            }
            // Rebuilding the list recomputes every report's status and selects the first row.
            FillReportsListView(Task);
            Modified = true;
        }

        /// <summary>
        /// Fills listview with reports from the task
        /// </summary>
        private void FillReportsListView(Task task)
        {
            // The list is rebuilt from scratch; each row's Tag holds its ReportConfig, which the
            // set-conditions, remove and OK handlers cast back.
            lvReports.BeginUpdate();
            try
            {
                lvReports.Items.Clear();
                foreach (ReportConfig report in task.Reports)
                {
                    string reportPath = report.ReportPath;
                    // Configurations without a path get no row, so CheckReportConditions never
                    // sees them.
                    if (string.IsNullOrEmpty(reportPath)) continue;

                    // Shows the path without the reports root and the ".zrt" extension, e.g. root
                    // + "Sales\Daily.zrt" shows as "Sales\Daily".
                    ListViewItem item = new ListViewItem(reportPath.Replace(GlobalConstants.RootReportsPath, "").Replace(".zrt", ""));
                    item.SubItems.Add(GetReportStatus(report));
                    item.Tag = report;
                    lvReports.Items.Add(item);
                    // Selecting the first row enables the set-conditions and remove buttons
                    // through lvReports_SelectedIndexChanged.
                    if (lvReports.Items.Count > 0) lvReports.Items[0].Selected = true;
                }
            } finally
            {
                lvReports.EndUpdate();
            }
        }


        /// <summary>
        /// Returns the loaded template and an empty err, or null with a message for a missing file
        /// or a load exception; exceptions never propagate.
        /// </summary>
        private ReportTemplate CreateReportTemplate(ReportConfig rc, Schema schema, out string err)
        {
            // Initialize template
            err = "";
            var reportPath = rc.ReportPath;
            if (!File.Exists(reportPath))
            {
                err = "File doesn't exist";
                return null;
            }

            // Open report template
            try
            {
                return ReportTemplate.CreateFromFile(reportPath, schema);
            }
            catch (Exception e)
            {
                err = "Failed: " + e.Message;
                return null;
            }
        }

        /// <summary>
        /// Returns report config status
        /// </summary>
        private string GetReportStatus(ReportConfig rc)
        {
            // Returns OKStatus or a short reason that is shown as the row's status text.
            Schema schema;

            // Custom reports are always OK here and are not compared against any template
            // conditions.
            if (rc.IsCustomReport) return OKStatus;  // Custom reports do not require any specific conditions
            try
            {
                if (cbConnections.SelectedItem != null)
                {
                    // Without a selected connection the global schema is used; an exception while
                    // getting a schema becomes the status text.
                    schema = Schema.GetOrCreate(cbConnections.SelectedItem as MXConnection, 0);  // Get schema for the MX selected in same tab
                }
                else
                {
                    schema = GD.Instance.Schema;
                }

            } catch (Exception q)
            {
                return q.Message;
            }


            string err;
            ReportTemplate template = CreateReportTemplate(rc, schema, out err);
            if (template == null)
            {
                return err;
            }

            // Collects every clause marked as a parameter at any nesting level of the template
            // conditions.
            IEnumerable<ConditionClause> allConditions = template.Conditions.FindAllConditionsRecurs(x => x.UseAsParameter);
            List<string> elementNames = new List<string>();
            foreach (ConditionClause cc in allConditions)
            {
                // The global date span clause is filled from the form's date filter, so it needs
                // no stored condition.
                if (cc.Element.IsGlobalDateSpan) continue;
                // Counts earlier clauses on the same element to match repeated elements by
                // position: two clauses on one element look up occurrences 0 and 1.
                int index = elementNames.FindAll(x => x == cc.ElementName).Count;
                elementNames.Add(cc.ElementName);
                if (rc.Conditions.FindByElement(cc.ElementName, index) == null)
                {
                    return "Conditions not set";
                }
            }
            // Reached when every parameter clause has a stored condition, including when the
            // template has none.
            return OKStatus;
        }

        private bool CheckReportConditions()
        {
            bool conditionsOK = true;
            // Reads the status column instead of reloading templates, so it relies on statuses set
            // by FillReportsListView and btnSetConditions_Click.
            foreach (ListViewItem item in lvReports.Items)
            {
                if (item.SubItems[1].Text != OKStatus)
                {
                    conditionsOK = false;
                }
            }
            return conditionsOK;
        }


        private ListViewItem SelectedReportItem
        {
            get
            {
                // MultiSelect is off in the designer, so at most one row is selected.
                return lvReports.SelectedItems.Count > 0 ? lvReports.SelectedItems[0] : null;
            }
        }

        /// <summary>
        /// Set reports conditions
        /// </summary>
        private void btnSetConditions_Click(object sender, EventArgs e)
        {
            // Also reached by double-click on the list, where nothing may be selected.
            if (SelectedReportItem == null) return;

            // Make sure connection is specified
            if (cbConnections.SelectedItem == null)
            {
                // A connection is required because both paths below need a schema or a database
                // connection string from it.
                MessageBox.Show("Please specify MX Connection first", "Set conditions", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (cbConnections.CanFocus)
                {
                    cbConnections.Focus();
                    cbConnections.DroppedDown = true;
                }
                return;
            }

            MXConnection mxConnection = cbConnections.SelectedItem as MXConnection;
            ReportConfig rc = (ReportConfig) SelectedReportItem.Tag;

            if (rc.IsCustomReport)
            {
                // Update period date only for ADMIN customer
                RelativeDate dateFilter = GetReportDateFilter();
                // Writes the span for the current date filter into the parameters before the
                // dialog opens, so the dialog shows the range the task will use.
                UpdateAdminReportDateSpan(rc, dateFilter);

                var parameterForm = new UIBuilder(GD.Instance.AppSettings.TimeZone, mxConnection.GetMySqlConnectionString(false, false)).CreateSetParameterDialog(rc.CustomReportParameters, ParameterDialogMode.SetConditions);
                if (parameterForm.ShowDialog() == DialogResult.OK)
                {
                    // Only on OK are the edited values merged into the stored parameters; Cancel
                    // leaves them unchanged.
                    rc.CustomReportParameters.Merge(parameterForm.GetParameters());
                    Modified = true;
                }
            }
            else
            {
                // The template is loaded against the schema of the selected connection, the same
                // schema GetReportStatus uses.
                Schema schema = Schema.GetOrCreate(mxConnection, 0);  // Get schema for the MX selected in same tab

                // Open report template
                string err;
                ReportTemplate template = CreateReportTemplate(rc, schema, out err);
                if (template == null)
                {
                    MessageBox.Show(@"Unable to open conditions: " + Environment.NewLine + err, @"Set conditions", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Clear current values, load config conditions
                template.ClearParameterValues();

                // Apply global condition from the UI
                IEnumerable<ConditionClause> allConditions = template.Conditions.FindAllConditionsRecurs(x => x.UseAsParameter);

                List<string> elementNames = new List<string>();
                foreach (ConditionClause cc in allConditions)
                {
                    if (cc.Element.IsGlobalDateSpan)
                    {
                        // The global date span clause gets the relativeDate operator with the
                        // form's filter name as its only value, e.g. "Yesterday", and is hidden
                        // from the editor.
                        cc.Operator = cc.Element.Type.Operators.FindByName("relativeDate");
                        cc.Values.Clear();
                        cc.Values.Add(GetReportDateFilter().ToString());
                        cc.UseAsParameter = false;  // hide global filter
                    }
                    else
                    {
                        // Uses the same occurrence index as GetReportStatus, so stored conditions
                        // land on the same clause they were saved from.
                        int index = elementNames.FindAll(x => x == cc.ElementName).Count;
                        elementNames.Add(cc.ElementName);
                        ReportCondition c = rc.Conditions.FindByElement(cc.ElementName, index);
                        if (c != null)
                        {
                            // Both the operator name and the operator object are restored; values
                            // are copied one by one so the clause does not share the stored list.
                            cc.OperatorName = c.OperatorName;
                            cc.Operator = cc.Element.Type.Operators.FindByName(c.OperatorName);
                            cc.Values.Clear();
                            foreach (string val in c.Values)
                            {
                                cc.Values.Add(val);
                            }
                        }
                    }

                }
                ReportConditionEditor editor = new ReportConditionEditor();
                editor.SetTemplate(template);
                // Cancel leaves the stored conditions and the status unchanged.
                if (editor.ShowDialog() != DialogResult.OK) return;

                // Stored conditions are rebuilt in clause order, the order GetReportStatus and the
                // loop above use to match repeated elements.
                rc.Conditions.Clear();
                elementNames.Clear();
                foreach (ConditionClause cc in allConditions)
                {
                    ReportCondition c = new ReportCondition();
                    c.ElementName = cc.ElementName;
                    c.OperatorName = cc.OperatorName;
                    c.Values.Clear();
                    foreach (string val in cc.Values)
                    {
                        c.Values.Add(val);
                    }
                    rc.Conditions.Add(c);
                }
            }

            // The status is recomputed and written to the column that CheckReportConditions reads
            // during validation.
            string status = GetReportStatus(rc);
            SelectedReportItem.SubItems[1].Text = status;

            Modified = true;
        }

        private void cbTriggerDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped during SetToUI; otherwise a day change re-suggests the date filter and
            // replaces any filter chosen by hand.
            if (silentMode != 0) return;
            AutoSelectDateFilter();
            Modified = true;
        }
        #endregion UI - Report

        #region UI - Output Settings

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            // The dialog opens at the folder currently typed; the text changes only on OK, and
            // that raises SomethingChanged.
            dialog.SelectedPath = tbLocalFolder.Text;
            if (dialog.ShowDialog() != DialogResult.OK) return;

            tbLocalFolder.Text = dialog.SelectedPath;
        }
        #endregion // UI

        #region Controls State

        /// <summary>
        /// Whether the user changed anything since SetToUI; it drives the OK button's enabled
        /// state.
        /// </summary>
        private bool modified;
        /// <summary>
        /// Nesting counter, not a flag: nonzero while SetToUI loads, so handlers skip their work
        /// and Modified ignores writes.
        /// </summary>
        private int silentMode;
        /// <summary>
        /// The task passed to SetToUI; Validate compares by reference to let a task keep its own
        /// name.
        /// </summary>
        private Task originalTask;

        private bool Modified
        {
            get { return modified; }
            set
            {
                // While silentMode is nonzero the write is dropped and controls are not refreshed.
                if (silentMode == 0)
                {
                    modified = value;
                    EnDisableControls();
                }
            }
        }

        private void EnDisableControls()
        {
            // OK stays disabled until something changes.
            btnOK.Enabled = Modified;  // OK

            // Each delivery field is enabled only while its checkbox is ticked; the checkbox
            // handlers set Modified, which calls this method.
            tbLocalFolder.Enabled = chbLocalFolder.Checked;
            cbNetworkFolder.Enabled = chbNetworkFolder.Checked;
            btnBrowse.Enabled = chbLocalFolder.Checked;
            cbFtp.Enabled = chbFtp.Checked;
            tbEmail.Enabled = chbEmail.Checked;

            btnSetConditions.Enabled = SelectedReportItem != null;
            btnRemoveReport.Enabled = SelectedReportItem != null;
        }

        #endregion

        #region Validation
        private bool AnyChecked(params CheckBox[] chb)
        {
            // True when at least one box is ticked; an empty list gives false.
            return chb.Where(x => x.Checked).Count() > 0;
        }

        /// <summary>
        /// Returns the first failing rule's message; checks run in order, so name and connection
        /// problems are reported before report and output problems.
        /// </summary>
        private string Validate()
        {
            string message = string.Empty;
            if (!SchedulerUtils.CheckForEmpty("Task Name", tbName, out message)) return message;
            if (!SchedulerUtils.CheckForEmpty("MX Connection", cbConnections, out message)) return message;
            if (!SchedulerUtils.CheckForEmpty("Trigger Periodicity", cbTriggerPeriodicity, out message)) return message;

            // Another task with the same name blocks saving; the edited task itself is excluded by
            // reference.
            if (MXreport.GD.Instance.SchedulerConfig.Tasks.Where(x => x.Name == tbName.Text && !ReferenceEquals(x, originalTask)).Count() > 0)
                return String.Format("Task with name '{0}' already exists. Please try another one.", tbName.Text);

            // Task should have at least one report
            if (Task.Reports.Count == 0)
            {
                // Checks the working copy, which btnAddReport_Click and btnRemoveReport_Click keep
                // in step with the list.
                return "You need to select at least one report";
            }

            // Validate all reports have all conditions set
            if (!CheckReportConditions())
            {
                return "Please, check report conditions.";
            }

            // Output settings
            if (!AnyChecked(chbLocalFolder, chbFtp, chbNetworkFolder, chbEmail))
            {
                return "Please, select report output delivery method";
            }
            if (chbLocalFolder.Checked && string.IsNullOrEmpty(tbLocalFolder.Text))
            {
                if (tbLocalFolder.CanFocus)
                {
                    tbLocalFolder.Focus();
                }
                return "Please specify path to local folder";
            }
            if (chbFtp.Checked && !SchedulerUtils.CheckForEmpty("FTP server", cbFtp, out message)) return message;
            if (chbNetworkFolder.Checked && !SchedulerUtils.CheckForEmpty("Network Folder", cbNetworkFolder, out message)) return message;

            if (chbEmail.Checked && !SchedulerUtils.CheckForEmpty("Email address(es)", tbEmail, out message)) return message;
            tbEmail.Text = tbEmail.Text.Replace(';', ',');
            if (chbEmail.Checked && !SchedulerUtils.IsValidEmails(tbEmail.Text))
            {
                if (tbEmail.CanFocus)
                {
                    tbEmail.Focus();
                }
                return "At least one email address is invalid.";
            }
            // Only a warning: the task can still be saved with email delivery while sending is
            // disabled globally.
            if (chbEmail.Checked && !MXreport.GD.Instance.SchedulerConfig.EnableEmail)
            {
                MessageBox.Show("Sending report by e-mail is disabled!\nPlease enable this option on 'E-mail Settings'\n Tools -> Open Scheduler...", "Warning", 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            if (!AnyChecked(chbPDF, chbXML, chbExcel2007, chbHTML, chbCSV, chbCSVDataOnly))
            {
                return "Please, select at least one report output format";
            }
            return message;
        }

        /// <summary>
        /// Copies the form's values into dest; delivery targets whose box is unticked are saved as
        /// empty strings or null.
        /// </summary>
        public void GetFromUI(Task dest)
        {
            dest.Name = tbName.Text;

            dest.Connection = cbConnections.SelectedItem as MXConnection;

            dest.TriggerPeriodicity = ((string) cbTriggerPeriodicity.SelectedItem).FromDescription<TriggerPeriodicity>();
            // Only the day field for the chosen periodicity is written; the other keeps whatever
            // dest already held.
            switch (GetPeriodicity())
            {
                case TriggerPeriodicity.Weekly:
                    dest.DayOfWeek = GetDayOfWeek();
                    break;
                case TriggerPeriodicity.Monthly:
                    dest.DayOfMonth = (cbTriggerDay.SelectedItem as string).FromDescription<DayOfMonth>();
                    break;
            }
            dest.ReportDateFilter = (cbDateFilter.SelectedItem as string).FromDescription<RelativeDate>();

            // Only the time of day is kept; the date part of the picker is ignored.
            dest.Time = dtmTriggerTime.Value.TimeOfDay;
            if (chbLocalFolder.Checked)
            {
                dest.LocalStoragePath = tbLocalFolder.Text;
            }
            else
            {
                dest.LocalStoragePath = "";
            }


            if (chbFtp.Checked)
            {
                dest.FtpServer = cbFtp.SelectedItem as FtpServerSettings;
            }
            else
            {
                dest.FtpServer = null;
            }

            if (chbNetworkFolder.Checked)
            {
                dest.NetworkFolder = cbNetworkFolder.SelectedItem as NetworkFolderSettings;
            }
            else
            {
                dest.NetworkFolder = null;
            }
            if (chbEmail.Checked)
            {
                dest.Emails = tbEmail.Text;
            }
            else
            {
                dest.Emails = "";
            }

            // Report Configurations. Re-create from serialized.
            Schema schema = Schema.GetOrCreate(dest.Connection, 0);
            dest.Reports.Clear();
            foreach (var report in Task.Reports)
            {
                // Each report is copied through an XML round trip, so dest does not share
                // ReportConfig objects with the working Task, and is read back with the schema of
                // dest's connection.
                dest.Reports.Add(ReportConfig.FromXElement(report.ToXElement(), GD.Instance.AppSettings.TimeZoneWin,  schema.AuxiliaryLists));
            }

            // Formats are rebuilt in a fixed order from the checkboxes, whatever order the source
            // task had.
            dest.OutputFormats.Clear();
            if (chbPDF.Checked)
            {
                dest.OutputFormats.Add(OutputReportType.Pdf);
            }
            if (chbXML.Checked)
            {
                dest.OutputFormats.Add(OutputReportType.ExcelXml);
            }
            if (chbExcel2007.Checked)
            {
                dest.OutputFormats.Add(OutputReportType.Excel2007);
            }
            if (chbHTML.Checked)
            {
                dest.OutputFormats.Add(OutputReportType.Html);
            }
            if (chbCSV.Checked)
            {
                dest.OutputFormats.Add(OutputReportType.CvsFormatted);
            }
            if (chbCSVDataOnly.Checked)
            {
                dest.OutputFormats.Add(OutputReportType.CsvDataOnly);
            }
        }

        public void AddReport(ReportConfig r)
        {
            // Statuses are recomputed by the list rebuild below.
            Task.Reports.Add(r);
            FillReportsListView(this.Task);
            // Check report conditions and set UI colum status accordingly
            CheckReportConditions();
        }

        public void AddReports(IEnumerable<ReportConfig> reports)
        {
            foreach (var r in reports)
            {
                Task.Reports.Add(r);
                // New reports are a change, so OK is enabled.
                Modified = true;
            }
            FillReportsListView(this.Task);
            // Check report conditions and set UI colum status accordingly
            CheckReportConditions();
        }

        public void SetToUI(Task src)
        {
            // Keeps the caller's task for the duplicate-name check and edits a clone, so Cancel
            // leaves the original unchanged.
            originalTask = src;
            Task = src.Clone();
            // Raised for the whole load so control events do not reset the day combo, re-suggest
            // the date filter or mark the task modified.
            silentMode++;
            try
            {
                tbName.Text = Task.Name;
                cbConnections.SelectedItem = Task.Connection;
                cbTriggerPeriodicity.SelectedItem = Task.TriggerPeriodicity.GetDescription();
                // Called directly because the periodicity handler returns early in silent mode; it
                // fills the day combo that the saved day is then selected from.
                AdjustTriggerDayCombo();
                switch (Task.TriggerPeriodicity)
                {
                    case TriggerPeriodicity.Weekly:
                        cbTriggerDay.SelectedItem = Task.DayOfWeek;
                        break;
                    case TriggerPeriodicity.Monthly:
                        cbTriggerDay.SelectedItem = Task.DayOfMonth.GetDescription();
                        break;
                }
                // The fixed date only carries the time; seconds are dropped, so 08:15:30 loads as
                // 08:15.
                dtmTriggerTime.Value = new DateTime(2010, 1, 1, Task.Time.Hours, Task.Time.Minutes, 0);
                // A task with no stored filter gets the suggested one for its trigger.
                if (Task.ReportDateFilter != RelativeDate.Unknown)
                {
                    cbDateFilter.SelectedItem = Task.ReportDateFilter.GetDescription();
                }
                else
                {
                    AutoSelectDateFilter();
                }

                FillReportsListView(Task);

                // An empty stored path means local delivery was off, so the box is unticked and
                // the field cleared.
                chbLocalFolder.Checked = !string.IsNullOrEmpty(Task.LocalStoragePath);
                tbLocalFolder.Text = (chbLocalFolder.Checked) ? Task.LocalStoragePath : "";

                chbFtp.Checked = Task.FtpServer != null;
                cbFtp.SelectedItem = Task.FtpServer;

                chbNetworkFolder.Checked = task.NetworkFolder != null;
                cbNetworkFolder.SelectedItem = task.NetworkFolder;

                chbEmail.Checked = !string.IsNullOrEmpty(Task.Emails);
                tbEmail.Text = (chbEmail.Checked) ? Task.Emails : "";

                chbPDF.Checked = Task.OutputFormats.Contains(OutputReportType.Pdf);
                chbXML.Checked = Task.OutputFormats.Contains(OutputReportType.ExcelXml);
                chbCSV.Checked = Task.OutputFormats.Contains(OutputReportType.CvsFormatted);
                chbCSVDataOnly.Checked = Task.OutputFormats.Contains(OutputReportType.CsvDataOnly);
                chbHTML.Checked = Task.OutputFormats.Contains(OutputReportType.Html);
                chbExcel2007.Checked = Task.OutputFormats.Contains(OutputReportType.Excel2007);

                Modified = false;
                EnDisableControls();
            }
            finally
            {
                silentMode--;
            }
        }
        /// <summary>
        /// Validation errors keep the dialog open; success sets DialogResult, which closes the
        /// modal form.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string msg = Validate();
            if (!string.IsNullOrEmpty(msg))
            {
                MessageBox.Show(msg, "Task Editor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The dialog stays open: only a passed validation sets DialogResult.OK below
                // (Mono closes a dialog whose OK result is reset to None).
                return;
            }

            // Task is about to be saved, update admin parameters date span
            foreach (ListViewItem item in lvReports.Items)
            {
                ReportConfig rc = (ReportConfig)item.Tag;

                // Update period date only for ADMIN customer
                if (rc.IsCustomReport)
                {
                    RelativeDate dateFilter = GetReportDateFilter();
                    UpdateAdminReportDateSpan(rc, dateFilter);
                }
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Expects the custom parameters to contain a "ReportDateSpan" entry of type
        /// DateSpanParameter; the cast throws otherwise.
        /// </summary>
        private void UpdateAdminReportDateSpan(ReportConfig rConfig, RelativeDate dateFilter)
        {
            DateSpanParameter dParam = (DateSpanParameter) rConfig.CustomReportParameters.Parameters["ReportDateSpan"];
           
            // Converts the relative filter into a date span interval and applies it in the
            // application's time zone.
            dParam.SetInterval(SchedulerUtils.ConvertRelativeDateToDateSpanInterval(dateFilter), GD.Instance.AppSettings.TimeZoneWin);
        }
        #endregion

        #region Events
        private void lvReports_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            Brush textBrush = SystemBrushes.WindowText;
            // Only non-OK statuses are painted by hand in dark red; all other cells use default
            // drawing.
            if (e.Header == chReportStatus && e.SubItem.Text != OKStatus)
            {
                textBrush = Brushes.DarkRed; 
                e.DrawBackground();
                e.Graphics.DrawString(e.SubItem.Text, lvReports.Font, textBrush, e.Bounds);
            } else
            {
                e.DrawDefault = true;
            }
        }

        private void btnRemoveReport_Click(object sender, EventArgs e)
        {
            // first check if there are any items
            if (SelectedReportItem == null) return;

            // Asks for confirmation; any answer other than Yes leaves the task unchanged.
            if (MessageBox.Show(String.Format("Remove '{0}' from the list?", SelectedReportItem.Text), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes) return;
            // The report is removed from both the working task and the list, so validation and the
            // list stay in step.
            Task.Reports.Remove(SelectedReportItem.Tag as ReportConfig);
            lvReports.Items.Remove(SelectedReportItem);
            Modified = true;
        }

        private void SomethingChanged(object sender, EventArgs e)
        {
            Modified = true;
        }

        private void lvReports_DoubleClick(object sender, EventArgs e)
        {
            // Double-click opens the same conditions editor as the button.
            btnSetConditions_Click(sender, e);
        }

        private void lvReports_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Refreshes the enabled state of the report buttons without touching Modified.
            EnDisableControls();
        }

        private void cbConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbConnections.SelectedItem == null) return;

            MXConnection mxConnection = cbConnections.SelectedItem as MXConnection;
            // Only secured connections need a pipe name and proxy; others are used directly.
            if (mxConnection.IsDbConnectionSecured)
            {
                if (mxConnection.Equals(GD.Instance.ConnectionManager.MxConnection))
                {
                    // The connection the application already has open reuses its existing proxy
                    // pipe, so no new proxy starts.
                    mxConnection.PipeName = GD.Instance.ConnectionManager.MxConnection.PipeName;
                }
                else
                {
                    ZCursor.Instance.ShowWait();
                    try
                    {
                        // Any earlier proxy is disposed first, so the form holds at most one.
                        if (sManager != null)
                        {
                            sManager.Dispose();
                            sManager = null;
                        }
                        Logger.Info("Opening MySQL proxy for connection: " + mxConnection);

                        sManager = new SecurityManager();
                        // Set unique pipe name
                        mxConnection.PipeName = String.Format("tempmysqlproxy{0}", DateTime.Now.Millisecond.ToString());
                        IPAddress addr = mxConnection.MXAddress.GetIPAddress();
                        sManager.LoadDll(addr, mxConnection.MXUser);
                        // The proxy is started under the new pipe name with the connection's MX
                        // credentials, so later database access can go through it.
                        sManager.MySqlProxyUp(mxConnection.PipeName, mxConnection.MXUser, mxConnection.MXPassword);
                    } finally
                    {
                        // The wait cursor is restored even if starting the proxy throws; the
                        // exception still propagates.
                        ZCursor.Instance.Restore();
                    }
                }
            }
            // Reached for every non-null selection, secured or not.
            Modified = true;
        }

        private void TaskEditor_FormClosed(object sender, FormClosedEventArgs e)
        {
        }
        #endregion
    }
}
