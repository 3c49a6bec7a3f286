/*
 * Scheduler window with pages for tasks, service status and log, MX connections, FTP servers,
 * network folders and e-mail settings. Every edit changes the shared SchedulerConfig and calls
 * Save at once. The service status is refreshed from three sources: an initial call, the
 * PauseStatusChanged event and a one-second timer. The log shows the existing entries, then
 * appends new ones from LogAdded. Both service handlers are detached on close, so the service
 * holds no reference to a closed form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyronex.Utils;
using MXreport.Types;

namespace MXreport.Scheduler
{
    /// <summary>
    /// The scheduler window: the tasks, the service status and its log, and the settings lists of
    /// the scheduler configuration. Every change is saved at once, which notifies the service.
    /// </summary>
    class SchedulerMainForm : Form
    {
        /// <summary>
        /// Read on every access, not cached in the form.
        /// </summary>
        static SchedulerConfig Config => GD.Instance.SchedulerConfig;
        static SchedulerServiceManager Service => GD.Instance.SchedulerService;

        /// <summary>
        /// NewListView makes the last column, here Connection, 400 pixels wide and the others 150.
        /// </summary>
        readonly ListView lvTasks = NewListView("Name", "Trigger", "Reports", "Connection");
        readonly ListView lvLog = NewListView("Time", "Severity", "Message");
        readonly Label lblStatus = new Label { AutoSize = true, Padding = new Padding(0, 8, 0, 0) };
        /// <summary>
        /// Assigned inside the constructor's Btn calls; UpdateStatus needs both before its first
        /// call.
        /// </summary>
        readonly Button btnPause, btnContinue;
        // The pipe connection is made by MainForm's timer, so the status is polled.
        readonly Timer tmrStatus = new Timer { Interval = 1000 };

        public SchedulerMainForm()
        {
            Text = "Scheduler";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(780, 480);

            var tabs = new TabControl { Dock = DockStyle.Fill };
            // Page places these buttons in a bar under the list.
            tabs.TabPages.Add(Page("Tasks", lvTasks,
                Btn("Add...", (s, e) => EditTask(null)),
                Btn("Edit...", (s, e) => EditSelectedTask()),
                Btn("Delete", (s, e) => DeleteTask()),
                Btn("Run now", (s, e) => RunTask())));
            tabs.TabPages.Add(Page("Service", lvLog,
                btnPause = Btn("Pause", (s, e) => { if (!Service.Pause()) MessageBox.Show("Unable to pause the service.", Text); }),
                btnContinue = Btn("Continue", (s, e) => { if (!Service.Continue()) MessageBox.Show("Unable to continue the service.", Text); }),
                lblStatus));
            tabs.TabPages.Add(ListPage("MX Connections", Config.MXConnections, () => new MXConnection(), Config.FindTaskWithConnection));
            // The new Id is the largest existing Id plus one, e.g. Ids 1 and 4 give 5;
            // DefaultIfEmpty makes an empty list give 0, so the first Id is 1.
            tabs.TabPages.Add(ListPage("FTP Servers", Config.FtpServers,
                () => new FtpServerSettings { Id = Config.FtpServers.Select(x => x.Id).DefaultIfEmpty().Max() + 1, UsePassive = true }, Config.FindTaskWithFtp));
            tabs.TabPages.Add(ListPage("Network Folders", Config.NetworkFolders,
                () => new NetworkFolderSettings { Id = Config.NetworkFolders.Select(x => x.Id).DefaultIfEmpty().Max() + 1 }, Config.FindTaskWithNetworkFolder));
            tabs.TabPages.Add(EmailPage());
            // Only ListPage pages carry an Action in Tag, so selecting one refills its list; the
            // other pages do nothing.
            tabs.Selected += (s, e) => (e.TabPage.Tag as Action)?.Invoke();

            var btnClose = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
            var bottom = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 36 };
            bottom.Controls.Add(btnClose);
            // Tabs (Fill) comes first so the bottom bar is docked before it.
            Controls.AddRange(new Control[] { tabs, bottom });
            CancelButton = btnClose;

            lvTasks.DoubleClick += (s, e) => EditSelectedTask();
            FillTasks();
            // Past entries are added before subscribing, so the log keeps its order from the
            // start.
            foreach (ServiceLogEntry entry in Service.ServiceLog)
                AddLog(entry);
            Service.LogAdded += Service_LogAdded;
            Service.PauseStatusChanged += Service_PauseStatusChanged;
            // The timer reuses the event handler, so a status change is seen within a second even
            // without the event.
            tmrStatus.Tick += Service_PauseStatusChanged;
            tmrStatus.Start();
            // Sets the label and button states before the first timer tick.
            UpdateStatus();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The timer is stopped and released with the form so that it does not tick after
            // close.
            tmrStatus.Dispose();
            Service.LogAdded -= Service_LogAdded;
            Service.PauseStatusChanged -= Service_PauseStatusChanged;
            base.OnFormClosed(e);
        }

        static void Save() => GD.Instance.SaveSchedulerConfig();

        #region Tasks

        /// <summary>
        /// MultiSelect is off, so this is the only selected task; FillTasks stores each Task in its
        /// item's Tag.
        /// </summary>
        Task SelectedTask => lvTasks.SelectedItems.Count > 0 ? (Task)lvTasks.SelectedItems[0].Tag : null;

        void FillTasks()
        {
            // A full rebuild, which loses the current selection.
            lvTasks.Items.Clear();
            foreach (Task t in Config.Tasks)
                lvTasks.Items.Add(new ListViewItem(new[] { t.Name, t.TriggerAsString(), t.Reports.Count.ToString(), t.Connection?.ToString() }) { Tag = t });
        }

        /// <summary>A null task adds a new one; the task editor saves the configuration on OK.</summary>
        void EditTask(Task t)
        {
            SchedulerUtils.ScheduleReport(t, new string[0]);
            // The list is rebuilt whatever the editor's result.
            FillTasks();
        }

        void EditSelectedTask()
        {
            if (SelectedTask != null)
                EditTask(SelectedTask);
        }

        void DeleteTask()
        {
            Task t = SelectedTask;
            // Nothing happens without a selection or without confirmation.
            if (t == null || MessageBox.Show($"Delete the task '{t}'?", Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
            Config.Tasks.Remove(t);
            Save();
            FillTasks();
        }

        /// <summary>The service runs its own copy of the task, so the configuration is saved first.</summary>
        void RunTask()
        {
            Task t = SelectedTask;
            if (t == null) return;
            // Checked before saving, so nothing is saved when the service is unreachable.
            if (!Service.Connected)
            {
                MessageBox.Show("The scheduler service is not connected.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Save();
            // The service finds the task by its name in the saved configuration.
            Service.RunTask(t.Name);
        }

        #endregion

        #region Service

        void Service_PauseStatusChanged(object sender, EventArgs e) => UpdateStatus();

        /// <summary>The status is what the pipe tells: the Windows service manager is not asked.</summary>
        void UpdateStatus()
        {
            SchedulerServiceStatus status = Service.GetStatus();
            lblStatus.Text = "Service status: " + status.GetDescription();
            // Any status other than Running or Paused disables both buttons.
            btnPause.Enabled = status == SchedulerServiceStatus.Running;
            btnContinue.Enabled = status == SchedulerServiceStatus.Paused;
        }

        void Service_LogAdded(object sender, SchedulerServiceLogEventArgs e) => AddLog(e.LogEntry);

        void AddLog(ServiceLogEntry entry)
        {
            // EnsureVisible scrolls to the newest entry.
            lvLog.Items.Add(new ListViewItem(new[] { entry.Time.ToString(), entry.Severity.ToString(), entry.Message })).EnsureVisible();
        }

        #endregion

        #region Settings

        /// <summary>
        /// A list of settings edited in a property grid. An item that a task uses cannot be
        /// deleted. The list is refilled when its page is shown, since adding a task can add the
        /// current MX connection.
        /// </summary>
        TabPage ListPage<T>(string title, List<T> items, Func<T> create, Func<T, Task> usedBy) where T : class
        {
            var lb = new ListBox { Dock = DockStyle.Left, Width = 300, IntegralHeight = false };
            var grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
            // Rebuilds the list from items, then selects the given object and shows it in the
            // grid; null clears both.
            Action<object> fill = select =>
            {
                lb.Items.Clear();
                lb.Items.AddRange(items.ToArray());
                lb.SelectedItem = select;
                grid.SelectedObject = select;
            };
            lb.SelectedIndexChanged += (s, e) => grid.SelectedObject = lb.SelectedItem;
            // After each property edit the list is refilled so its text shows the new values, and
            // the same item stays selected.
            grid.PropertyValueChanged += (s, e) => { Save(); fill(lb.SelectedItem); };

            TabPage page = Page(title, grid,
                Btn("Add", (s, e) => { T item = create(); items.Add(item); Save(); fill(item); }),
                Btn("Delete", (s, e) =>
                {
                    // The pattern match also returns when nothing is selected.
                    if (!(lb.SelectedItem is T item)) return;
                    Task t = usedBy(item);
                    if (t != null)
                    {
                        MessageBox.Show($"'{item}' is used by the task '{t}'.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    items.Remove(item);
                    Save();
                    // After a delete nothing is selected and the grid is empty.
                    fill(null);
                }));
            page.Controls.Add(lb);
            // Read by the tabs' Selected handler, which refills this list whenever the page is
            // shown.
            page.Tag = (Action)(() => fill(null));
            fill(null);
            return page;
        }

        TabPage EmailPage()
        {
            var chbEnable = new CheckBox { Text = "Send reports by e-mail", Checked = Config.EnableEmail, Dock = DockStyle.Top };
            // The grid edits Config.SmtpSettings directly, so each change only needs a Save.
            var grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, SelectedObject = Config.SmtpSettings };
            chbEnable.CheckedChanged += (s, e) => { Config.EnableEmail = chbEnable.Checked; Save(); };
            grid.PropertyValueChanged += (s, e) => Save();
            var page = new TabPage("E-mail Settings");
            // The Fill grid is added before the top check box so the check box keeps its row.
            page.Controls.AddRange(new Control[] { grid, chbEnable });
            return page;
        }

        #endregion

        static TabPage Page(string title, Control main, params Control[] buttons)
        {
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            bar.Controls.AddRange(buttons);
            var page = new TabPage(title);
            // The main control comes first so the bar docks at the bottom and the main control
            // fills the rest.
            page.Controls.AddRange(new[] { main, bar });
            return page;
        }

        static Button Btn(string text, EventHandler click)
        {
            var b = new Button { Text = text, AutoSize = true };
            b.Click += click;
            return b;
        }

        static ListView NewListView(params string[] columns)
        {
            var lv = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
            foreach (string c in columns)
                lv.Columns.Add(c, c == columns.Last() ? 400 : 150);
            return lv;
        }
    }
}
