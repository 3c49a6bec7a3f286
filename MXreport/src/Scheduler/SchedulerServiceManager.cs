/*
 * Connects the UI to the scheduler service over a named pipe, and builds the menus and checks used
 * to put reports into scheduled tasks. SchedulerServiceManager sends XML ServiceMessages through
 * PipeClient. Synchronous requests block until a reply with the same Id arrives; while one waits,
 * incoming messages are queued for it under a shared lock. Otherwise each incoming message is
 * marshalled with Invoke to the control's thread. Handled messages update the pause state and an
 * in-memory log, and raise PauseStatusChanged and LogAdded. SchedulerUtils edits the scheduler
 * configuration through TaskEditor and the global GD instance, saving it after each menu action.
 */
using System;
using System.Windows.Forms;
using MXreport.Types;
using System.Linq;
using System.Xml.Linq;
using System.Threading;
using System.ServiceProcess;
using System.Collections.Generic;
using Cyronex.Utils.Logger;
using CustomReportParameter = MXreport.Types.CustomReportParameter;

namespace MXreport.Scheduler
{
    /// <summary>
    /// Carries one service log entry to LogAdded subscribers.
    /// </summary>
    class SchedulerServiceLogEventArgs : EventArgs
    {
        internal ServiceLogEntry LogEntry { get; private set; }

        internal SchedulerServiceLogEventArgs(ServiceLogEntry logEntry)
        {
            LogEntry = logEntry;
        }
    }

    /// <summary>
    /// Derives from Control only so it owns a window handle, which lets Invoke run ParseMessage on
    /// the thread that created the manager.
    /// </summary>
    class SchedulerServiceManager : Control
    {
        /// <summary>
        /// Entries are only ever appended, by LogEntry; nothing here removes them.
        /// </summary>
        readonly List<ServiceLogEntry> serviceLog = new List<ServiceLogEntry>();
        /// <summary>
        /// Static, so one lock is shared by every instance; it guards syncEvent and
        /// receivedMessages between the pipe callback and a waiting SendServiceMessage.
        /// </summary>
        static readonly object sync = new object();

        PipeClient client;
        /// <summary>
        /// Starts as paused until the service reports otherwise. It is updated only from a
        /// IsPaused reply, where "1" means paused.
        /// </summary>
        bool servicePaused = true;
        /// <summary>
        /// Non-null only while SendServiceMessage waits for a reply; while it is set, incoming
        /// messages are queued instead of dispatched.
        /// </summary>
        AutoResetEvent syncEvent;
        /// <summary>
        /// Filled by client_MessageReceived during a synchronous request and drained by
        /// SendServiceMessage.
        /// </summary>
        readonly Queue<ServiceMessage> receivedMessages = new Queue<ServiceMessage>();

        delegate void ParseMessageDelegate(ServiceMessage msg);

        internal event EventHandler<EventArgs> PauseStatusChanged;
        internal event EventHandler<SchedulerServiceLogEventArgs> LogAdded;

        internal SchedulerServiceManager(String pipeName)
        {
            // The handle must exist before the first Invoke from a pipe callback, because Invoke
            // needs a created handle.
            if (Handle == IntPtr.Zero)
                CreateHandle();

            client = new PipeClient(pipeName);
            client.MessageReceived += new PipeClient.MessageReceivedHandler(client_MessageReceived);
        }

        internal PipeClient PipeClient { get { return client; } }

        public List<ServiceLogEntry> ServiceLog { get { return serviceLog; } }

        /// <summary>
        /// A lost connection wins over the pause flag; e.g. connected and servicePaused true gives
        /// Paused.
        /// </summary>
        internal SchedulerServiceStatus GetStatus()
        {
            if (Connected)
                return Paused ? SchedulerServiceStatus.Paused : SchedulerServiceStatus.Running;

            return SchedulerServiceStatus.NotConnected;
        }

        /// <summary>
        /// One pipe read may carry several message elements back to back, so they are wrapped in a
        /// root to parse as siblings; e.g. "&lt;message/&gt;&lt;message/&gt;" becomes
        /// "&lt;root&gt;&lt;message/&gt;&lt;message/&gt;&lt;/root&gt;".
        /// </summary>
        void client_MessageReceived(String msg)
        {
            Logger.Info("Message received: " + msg);
            try
            {
                XElement messages = XElement.Parse("<root>" + msg + "</root>");
                foreach (XElement message in messages.Elements("message"))
                {
                    ServiceMessage serviceMessage = ServiceMessage.FromXmlString(message.ToString());
                    // The check and the enqueue share the lock so SendServiceMessage cannot null
                    // syncEvent between them and leave a message queued with nobody waiting.
                    lock (sync)
                    {
                        if (syncEvent != null)
                        {
                            receivedMessages.Enqueue(serviceMessage);
                            syncEvent.Set();
                            continue;
                        }
                    }
                    // With no synchronous request pending, the message is handled on the control's
                    // thread; Invoke blocks until ParseMessage returns, so messages stay in order.
                    Invoke(new ParseMessageDelegate(ParseMessage), serviceMessage);
                }
            }
            catch (Exception e)
            {
                // A parse failure drops the rest of this batch; messages already handled stay
                // handled.
                Logger.Error("Error parsing message: " + e.Message);
            }
        }

        internal Boolean Paused
        {
            get { return servicePaused; }
            // Raises PauseStatusChanged on every assignment, even when the value does not change.
            private set
            {
                servicePaused = value;
                if (PauseStatusChanged != null)
                    PauseStatusChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Handles unsolicited messages and those skipped by SendServiceMessage while it waits.
        /// Errors are logged, not rethrown, so one bad message cannot break the wait loop.
        /// </summary>
        void ParseMessage(ServiceMessage msg)
        {
            try
            {
                switch (msg.Command)
                {
                    case ServiceCommand.UpdateConfig:
                        Logger.Warning("Unexpected scheduler service command: " + msg.Command.ToString());
                        break;
                    case ServiceCommand.LogHistoryResp:
                        // The text is one XML element whose logEntry children are added in
                        // document order.
                        XElement logEntries = XElement.Parse(msg.Text);
                        foreach (XElement logEntry in logEntries.Elements("logEntry"))
                        {
                            ServiceLogEntry serviceLogEntry = ServiceLogEntry.FromXElement(logEntry);
                            LogEntry(serviceLogEntry);
                        }
                        break;
                    case ServiceCommand.LogEntryAdded:
                        // The text here is a single log entry element.
                        LogEntry(ServiceLogEntry.FromXElement(XElement.Parse(msg.Text)));
                        break;
                    case ServiceCommand.IsPaused:
                        ParseIsPausedMessage(msg.Text);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Only exactly "1" means paused; e.g. "0" or "true" sets Paused to false.
        /// </summary>
        void ParseIsPausedMessage(String txt)
        {
            Paused = txt == "1";
        }

        /// <summary>
        /// Appends to ServiceLog first, so LogAdded handlers already see the new entry in the list.
        /// </summary>
        internal void LogEntry(ServiceLogEntry entry)
        {
            ServiceLog.Add(entry);
            if (LogAdded != null)
                LogAdded(this, new SchedulerServiceLogEventArgs(entry));
        }

        /// <summary>
        /// Returns null when ServiceHandle cannot be read, for example when no service of that name
        /// is installed.
        /// </summary>
        internal ServiceController GetServiceController()
        {
            ServiceController ssc = new ServiceController("MXreport Scheduler");
            try
            {
                var t = ssc.ServiceHandle;
            }
            catch { ssc = null; }
            return ssc;
        }

        internal Boolean Connected
        {
            get { return client.Connected; }
        }

        /// <summary>
        /// Connects, then sends a synchronous IsPaused query to set the pause state and a
        /// synchronous version query, then requests the log history asynchronously. The history
        /// arrives later through client_MessageReceived. The result is the connection state after
        /// all of this.
        /// </summary>
        internal Boolean Connect()
        {
            client.Connect();
            if (client.Connected)
            {
                ServiceMessage msg = SendServiceMessage(new ServiceMessage(ServiceCommand.IsPaused));
                if (msg != null)
                {
                    // A reply that matches the Id but carries another command is logged and
                    // otherwise ignored.
                    if (msg.Command == ServiceCommand.IsPaused)
                        ParseIsPausedMessage(msg.Text);
                    else
                        Logger.Warning("unknown response: " + msg.ToXmlString());
                }

                msg = SendServiceMessage(new ServiceMessage(ServiceCommand.GetServiceVersion));
                if (msg != null)
                {
                    var ourAssemblyVer = GD.AssemblyVersion;
                    // A version mismatch only adds an Info entry to the local log; the connection
                    // stays up.
                    if (msg.Text != ourAssemblyVer)
                        LogEntry(new ServiceLogEntry($"Version of MXreport {ourAssemblyVer} differs from MXreport Scheduler Service {msg.Text}", ServiceLogSeverity.Info));
                }


                // Not awaited; the LogHistoryResp reply is handled by ParseMessage whenever it
                // comes.
                SendServiceCommandAsync(ServiceCommand.GetLogHistory);
            }

            return client.Connected;
        }

        internal void Stop()
        {
            client.Stop();
        }

        void SendServiceCommandAsync(ServiceCommand cmd)
        {
            ServiceMessage msg = new ServiceMessage(cmd);
            SendServiceMessageAsync(msg);
        }

        void SendServiceCommandAsync(ServiceCommand cmd, String text)
        {
            ServiceMessage msg = new ServiceMessage(cmd, text);
            SendServiceMessageAsync(msg);
        }

        /// <summary>
        /// Fire-and-forget: any reply goes through client_MessageReceived and ParseMessage like any
        /// other message.
        /// </summary>
        void SendServiceMessageAsync(ServiceMessage msg)
        {
            Logger.Info("Send async command to the server: " + msg.ToXmlString());
            client.SendMessage(msg.ToXmlString());
        }

        /// <summary>
        /// Creates syncEvent under the lock before sending, so even an immediate reply is queued
        /// instead of dispatched. Returns the first queued message with the request's Id, or null
        /// when 5000 ms pass with no new message. Each arrival restarts the 5000 ms, so the total
        /// wait can run longer.
        /// </summary>
        ServiceMessage SendServiceMessage(ServiceMessage msg)
        {
            Logger.Info("Send sync command to the server: " + msg.ToXmlString());
            int id = -1;
            lock (sync)
            {
                syncEvent = new AutoResetEvent(false);
                id = msg.Id;
                // Drops anything left from an earlier request so a stale message with a reused Id
                // cannot match.
                receivedMessages.Clear();
                client.SendMessage(msg.ToXmlString());
            }

            try
            {
                // An AutoResetEvent folds several Set calls made before a wake-up into one, which
                // is why the whole queue is drained on each pass.
                while (syncEvent.WaitOne(5000))
                {
                    // Every message that came in since the last wake-up is taken in arrival order:
                    // the reply may come between unrelated messages.
                    ServiceMessage[] received;
                    lock (sync)
                    {
                        received = receivedMessages.ToArray();
                        receivedMessages.Clear();
                    }
                    foreach (ServiceMessage message in received)
                    {
                        if (id == message.Id)
                            return message;

                        // Unrelated messages are handled here on the waiting thread, not through
                        // Invoke.
                        ParseMessage(message);
                    }
                }

                return null;
            }
            finally
            {
                lock (sync)
                {
                    // Runs on reply, timeout or exception, so later messages go back to the Invoke
                    // path.
                    syncEvent = null;
                }
            }
        }

        internal void RunTask(String taskName)
        {
            SendServiceCommandAsync(ServiceCommand.RunTask, taskName);
        }

        internal void UpdateConfigAsync()
        {
            SendServiceCommandAsync(ServiceCommand.UpdateConfig);
        }

        /// <summary>
        /// Returns true only when the service confirms it is paused. A timeout returns false and
        /// leaves Paused unchanged. A reply with another command returns the current flag.
        /// </summary>
        internal Boolean Pause()
        {
            ServiceMessage msg = SendServiceMessage(new ServiceMessage(ServiceCommand.Pause));
            if (msg == null)
                return false;

            if (msg.Command == ServiceCommand.IsPaused)
                ParseIsPausedMessage(msg.Text);

            return Paused;
        }

        /// <summary>
        /// Same as Pause, but succeeds only when the reply leaves the service not paused.
        /// </summary>
        internal Boolean Continue()
        {
            ServiceMessage msg = SendServiceMessage(new ServiceMessage(ServiceCommand.Continue));
            if (msg == null)
                return false;

            if (msg.Command == ServiceCommand.IsPaused)
                ParseIsPausedMessage(msg.Text);

            return !Paused;
        }
    }

    public static class SchedulerUtils
    {
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this fails for a ComboBox with no selection
        /// even when it has text, and for any control with empty Text. Focus moves to the offending
        /// control.
        /// </summary>
        public static Boolean CheckForEmpty(String fieldName, Control ctrl, out String msg)
        {
            if (ctrl is ComboBox && (ctrl as ComboBox).SelectedIndex == -1 ||
                String.IsNullOrEmpty(ctrl.Text))
            {
                msg = fieldName + " could not be empty";
                if (ctrl.CanFocus)
                    ctrl.Focus();
                return false;
            }
            msg = "";
            return true;
        }

        public static Boolean IsValidEmail(String inputEmail)
        {
            if (System.String.IsNullOrEmpty(inputEmail))
                return false;

            try
            {
                new System.Net.Mail.MailAddress(inputEmail);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public static Boolean IsValidEmails(String inputEmails)
        {
            String[] emails = inputEmails.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (String email in emails)
            {
                if (IsValidEmail (email.Trim()) == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Tries "Task - 1", "Task - 2" and so on until a name is unused; e.g. with "Task - 1" and
        /// "Task - 3" taken it returns "Task - 2".
        /// </summary>
        public static String GetUniqueTaskName()
        {
            int tmp = 0;
            String taskName = "";
            do
            {
                taskName = String.Format("Task - {0}", ++tmp);
            }
            while (GD.Instance.SchedulerConfig.Tasks.Find(x => x.Name == taskName) != null);

            return taskName;
        }

        /// <summary>
        /// A null task means a new one, built from current settings and filled with the reports. An
        /// existing task gets the reports through the editor instead. Only OK writes the editor
        /// back into the task, adds a new task to the config, and saves it.
        /// </summary>
        public static void ScheduleReport(Task t, string[] reportPathes)
        {
            Boolean newTask = t == null;

            List<ReportConfig> reports = new List<ReportConfig>();
            foreach (String report in reportPathes)
            {
                ReportConfig rc = new ReportConfig(GD.Instance.ReportsDb.GetIdByPath(report), report);
                // Custom report parameters are read from the report file now, when it is
                // scheduled.
                if (rc.IsCustomReport)
                {
                    rc.CustomReportParameters = GD.Instance.ConnectionManager.GetCustomReportFactory().ExtractParameters(rc.ReportPath);
                }

                reports.Add(rc);
            }

            if (newTask)
            {
                t = new Task(GetUniqueTaskName(), GD.Instance.AppSettings.TimeZoneWin, GD.Instance.Schema.AuxiliaryLists);
                t.Connection = GD.Instance.GetCurrentMXConnection();
                t.Reports.AddRange(reports);
            }

            Forms.TaskEditor te = new Forms.TaskEditor();
            te.SetToUI(t);
            if (!newTask)
                te.AddReports(reports);

            if (te.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            te.GetFromUI(t);
            if (newTask)
                GD.Instance.SchedulerConfig.Tasks.Add(t);
            GD.Instance.SaveSchedulerConfig();
        }

        /// <summary>
        /// Removes from t every report whose path is listed; it neither saves nor deletes an
        /// emptied task.
        /// </summary>
        public static void RemoveReportsFromScheduler(IEnumerable<string> reportPaths, Task t)
        {
            List<ReportConfig> reports = t.Reports.FindAll(r => reportPaths.Contains(r.ReportPath));

            foreach (ReportConfig report in reports)
            {
                t.Reports.Remove(report);
            }
        }

        /// <summary>
        /// The task list is copied to an array first because the loop removes emptied tasks from
        /// it. Saving is left to the caller.
        /// </summary>
        public static void RemoveReportsFromScheduler(IEnumerable<string> reports)
        {
            foreach (Task t in GD.Instance.SchedulerConfig.FindTasksWithReports(reports).ToArray())
            {
                RemoveReportsFromScheduler(reports, t);
                if (t.Reports.Count == 0)
                    GD.Instance.SchedulerConfig.Tasks.Remove(t);
            }
        }

        public delegate bool BeforeSchedule();
        public delegate bool BeforeRemovingFromTasks();

        public static void GenerateScheduleMenu(ToolStripDropDownItem rootItem, String[] reportPathes)
        {
            GenerateScheduleMenu(rootItem, reportPathes, null, null);
        }
        public static void GenerateScheduleMenu(ToolStripDropDownItem rootItem, String[] reportPathes, BeforeSchedule beforeSchedule)
        {
            GenerateScheduleMenu(rootItem, reportPathes, beforeSchedule, null);
        }
        /// <summary>
        /// Rebuilds the drop-down from scratch on every call. The "new task" item is always present
        /// and mirrors the root's enabled state; the other submenus appear only when matching tasks
        /// exist. Each optional callback can cancel its action by returning false.
        /// </summary>
        public static void GenerateScheduleMenu(ToolStripDropDownItem rootItem, String[] reportPathes, BeforeSchedule beforeSchedule, BeforeRemovingFromTasks beforeRemovingFromTasks)
        {
            rootItem.DropDownItems.Clear();
            rootItem.DropDownItems.Add(
                "Add to new task...", null,
                delegate (object sender, EventArgs e)
                {
                    if (beforeSchedule != null && !beforeSchedule())
                        return;
                    ScheduleReport(null, reportPathes);
                }).Enabled = rootItem.Enabled;


            // With no reports there is nothing to add or remove, so only the "new task" item is
            // shown.
            if (reportPathes.Length == 0)
                return;

            Task[] tasksWithoutReports = GD.Instance.SchedulerConfig.FindTasksWithoutReports(reportPathes).ToArray();
            Task[] tasksWithReports = GD.Instance.SchedulerConfig.FindTasksWithReports(reportPathes).ToArray();

            if (tasksWithoutReports.Length != 0)
                GenerateAddToExistingTaskMenu(rootItem, reportPathes, beforeSchedule, tasksWithoutReports);


            if (tasksWithReports.Length != 0)
                GenerateRemoveFromTaskMenu(rootItem, reportPathes, beforeRemovingFromTasks);
        }

        /// <summary>
        /// Adds one item per task that FindTasksWithReports returns. Each item removes the reports
        /// from that task only and saves, even if the task ends up empty.
        /// </summary>
        static void GenerateRemoveFromTaskMenu(ToolStripDropDownItem rootItem, IEnumerable<String> reports, BeforeRemovingFromTasks beforeRemovingFromTasks)
        {
            ToolStripMenuItem rootMenu = new ToolStripMenuItem("Remove from task");
            rootMenu.DropDownItems.Clear();


            foreach (Task t in GD.Instance.SchedulerConfig.FindTasksWithReports(reports))
            {
                rootMenu.DropDownItems.Add(t + " - " + t.TriggerAsString(), null,
                    delegate (object s, EventArgs ev)
                    {
                        if (beforeRemovingFromTasks != null && !beforeRemovingFromTasks())
                            return;
                        RemoveReportsFromScheduler(reports, t);
                        GD.Instance.SaveSchedulerConfig();
                    });
            }

            rootItem.DropDownItems.Add(new ToolStripSeparator());
            rootItem.DropDownItems.Add(rootMenu);

            // Only task items exist so far, so a count above one means at least two tasks. The
            // "All" item goes through the overload that also deletes emptied tasks.
            if (rootMenu.DropDownItems.Count > 1)
            {
                rootMenu.DropDownItems.Insert(0, new ToolStripSeparator());
                rootMenu.DropDownItems.Insert(0, new ToolStripMenuItem("All", null,
                    delegate (object s, EventArgs ev)
                    {
                        if (beforeRemovingFromTasks != null && !beforeRemovingFromTasks())
                            return;
                        RemoveReportsFromScheduler(reports);
                        GD.Instance.SaveSchedulerConfig();
                    }));
            }
        }

        /// <summary>
        /// Each item stores its task in Tag, and the handler reads it back from the sender to open
        /// that task in the editor.
        /// </summary>
        static void GenerateAddToExistingTaskMenu(ToolStripDropDownItem rootItem, String[] reportPathes, BeforeSchedule beforeSchedule, Task[] tasks)
        {
            ToolStripMenuItem rootMenu = new ToolStripMenuItem("Add to existing task");
            rootItem.DropDownItems.Add(rootMenu);

            rootMenu.DropDownItems.Clear();
            foreach (Task t in tasks)
            {
                rootMenu.DropDownItems.Add(t + " - " + t.TriggerAsString(), null,
                    delegate (object s, EventArgs ev)
                    {
                        if (beforeSchedule != null && !beforeSchedule())
                            return;
                        ScheduleReport((s as System.Windows.Forms.ToolStripItem).Tag as Task, reportPathes);
                    }).Tag = t;
            }
        }

        /// <summary>
        /// Maps each relative date to its custom-report interval; e.g. ThisWeek becomes WeekToDate.
        /// Any value not listed throws.
        /// </summary>
        public static CustomReportParameter.DateInterval ConvertRelativeDateToDateSpanInterval(RelativeDate dateFilter)
        {
            switch (dateFilter)
            {

                case RelativeDate.Today: return CustomReportParameter.DateInterval.Today;
                case RelativeDate.Yesterday: return CustomReportParameter.DateInterval.Yesterday;
                case RelativeDate.Last2Days: return CustomReportParameter.DateInterval.Last2Days;
                case RelativeDate.Last3Days: return CustomReportParameter.DateInterval.Last3Days;
                case RelativeDate.ThisWeek: return CustomReportParameter.DateInterval.WeekToDate;
                case RelativeDate.LastWeek: return CustomReportParameter.DateInterval.LastWeek;
                case RelativeDate.Last7Days: return CustomReportParameter.DateInterval.Last7Days;
                case RelativeDate.ThisMonth: return CustomReportParameter.DateInterval.MonthToDate;
                case RelativeDate.LastMonth: return CustomReportParameter.DateInterval.LastMonth;
                case RelativeDate.ThisYear: return CustomReportParameter.DateInterval.YearToDate;
                case RelativeDate.LastYear: return CustomReportParameter.DateInterval.LastYear;
            }
            throw new Exception("Incompatible RelativeDate: " + dateFilter.ToString());
        }
    }
}
