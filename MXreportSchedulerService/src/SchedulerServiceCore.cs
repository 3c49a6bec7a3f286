using System;
using System.Linq;
using MXreport.Scheduler;
using System.Timers;
using System.Threading;
using MXreport.Types;
using Cyronex.Utils.DesignPatterns;
using Cyronex.Utils.Logger;

namespace MXreport.SchedulerService
{
    /// <summary>
    /// Core of the scheduler service. It owns the named pipe server, the task queue thread and the
    /// execution timer, and keeps the pause flag in HKLM so the flag survives restarts. Callbacks
    /// reach it from the pipe, the timer and the task queue.
    /// </summary>
    class SchedulerServiceCore
    {
        #region Scheduler private variables
        private PipeServer server;

        private SchedulerConfig config;
        #endregion

        #region "Pause" service private varaibles
        /// <summary>
        /// Pause service status registry path
        /// </summary>
        private const string PAUSE_KEY_PATH = @"Software\Cyronex\MXreport\Scheduler";
        /// <summary>
        /// Pause service status registry key name
        /// </summary>
        private const string PAUSE_KEY_NAME = @"Paused";
        /// <summary>
        /// Is service paused
        /// </summary>
        private bool isPaused = false;
        #endregion

        #region "Log" private variables
        /// <summary>
        /// Service's log
        /// </summary>
        private RingBuffer<ServiceLogEntry> log = new RingBuffer<ServiceLogEntry>(200);
        #endregion

        #region "Task queue" private variables
        /// <summary>
        /// Task queue thread
        /// </summary>
        private TaskQueue taskQueue = new TaskQueue();
        #endregion

        #region "Task execution" private variables
        /// <summary>
        /// System timer used to determine when to execute next task
        /// </summary>
        private System.Timers.Timer tmr;
        /// <summary>
        /// Time of the first task to be executed
        /// </summary>
        private DateTime firstExecTime = DateTime.MinValue;
        #endregion

        /// <summary>
        /// The scheduler configuration file this service reads
        /// </summary>
        private readonly string configFile;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configFile">Scheduler configuration file; GlobalConstants.SchedulerConfig when null</param>
        internal SchedulerServiceCore(string configFile = null)
        {
            this.configFile = configFile ?? GlobalConstants.SchedulerConfig;
            Logger.Info("Reading config file from: " + this.configFile);
            // A missing file is created by CreateFromFile, which needs its folder.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(this.configFile));
            config = SchedulerConfig.CreateFromFile(this.configFile, TimeZoneInfo.Local, null);
            
            //checking if service is paused
            isPaused = GetPauseStatus();
            if (isPaused)
                Logger.Info("Service is paused");

            if (config != null && config.Tasks != null)
                Logger.Info("Config parsed successfully. Tasks: " + config.Tasks.Count);
            
            //CreatingNamedPipeServer
            Logger.Info("Creating Named pipe server");
            // ClientLog locks on server, so the pipe server must exist before the first ClientLog
            // call.
            server = new PipeServer(SchedulerConfig.PipeName);
            server.MessageReceived += new PipeServer.MessageReceivedHandler(server_MessageReceived);
            server.Start();
            if(server != null && server.Running)
                Logger.Info("Pipe server successfully created. Pipe Name: " + server.PipeName);

            //Creating TaskQueueThread
            Logger.Info("Creating TaskQueueThread");
            taskQueue = new TaskQueue();
            taskQueue.NewLogEntry += new TaskQueue.LogEntryHandler(taskQueue_NewLogEntry);
            taskQueue.Start();

            ClientLog("Service started");
            ClientLog(string.Format("MXreport Scheduler Service version: {0}", GetServiceVersion()));
            ClientLog(string.Format("Log path: {0}", Logger.LogPath));

            if (isPaused)
                ClientLog("Service paused");

            //Setting ExecutionTimer
            SetExecutionTimer(DateTime.Now);
        }

        /// <summary>
        /// Event handler invoked by TaskQueue when a new log eentyr appears
        /// </summary>
        /// <param name="message"></param>
        private void taskQueue_NewLogEntry(string message, ServiceLogSeverity severity)
        {
            ClientLog(message, severity); 
        }

        /// <summary>
        /// Event handler invoked by PipeServer when new message arrives
        /// </summary>
        /// <param name="message"></param>
        private void server_MessageReceived(PipeServer.Client client, string message)
        {
            Logger.Info("Message recieved from client: " + message);
            ServiceMessage msg;
            try
            {
                msg = ServiceMessage.FromXmlString(message);
            }
            catch (Exception ex)
            {
                // An unparsable message gets no reply, since there is no id to echo.
                ClientLog("Error: can not parse client's message", ServiceLogSeverity.Error);
                Logger.Error("Error on parsing message: " + message + Environment.NewLine + ex.Message);
                return;
            }

            switch (msg.Command)
            {
                case ServiceCommand.Unknown:
                    ClientLog("Error: unknown command recieved from client", ServiceLogSeverity.Error);
                    break;
                case ServiceCommand.RunTask:
                    // Lookup is by exact task name taken from the message text. A match is queued
                    // with the current time.
                    Task task = config.Tasks.FirstOrDefault(x => x.Name == msg.Text);
                    if (task != null)
                        EnqueueTask(task.Clone(), DateTime.Now);
                    else
                        ClientLog("Task: [" + msg.Text + "] not found");
                    break;
                case ServiceCommand.GetServiceVersion:
                    Reply(msg.Id, ServiceCommand.GetServiceVersion, GetServiceVersion());
                    break;
                case ServiceCommand.UpdateConfig:
                    try
                    {
                        ClientLog("Configuration updated by user");
                        ConfigUpdated();
                    }
                    catch (Exception ex)
                    {
                        ClientLog("Error: failed to parse config", ServiceLogSeverity.Error);
                        Logger.Error("Failed to parse config: " + msg.Text + Environment.NewLine + ex.Message);
                    }
                    break;
                case ServiceCommand.IsPaused:
                    SendPauseStatusToClient(msg.Id, client);
                    break;
                case ServiceCommand.Pause:
                    ClientLog("Pause command received");
                    SetPauseStatus(true);
                    SendPauseStatusToClient(msg.Id, client);
                    break;
                case ServiceCommand.Continue:
                    ClientLog("Continue command received");
                    SetPauseStatus(false);
                    SendPauseStatusToClient(msg.Id, client);
                    // SetExecutionTimer stays silent while paused, so the next run time is
                    // reported here on resume.
                    ClientLogNextTaskExecutionTime();
                    break;
                case ServiceCommand.GetLogHistory:
                    System.Xml.Linq.XElement xml = new System.Xml.Linq.XElement(ServiceCommand.LogHistoryResp.ToString());
                    // Replies with whatever the ring buffer holds, at most 200 entries, oldest
                    // first as the buffer enumerates.
                    foreach (ServiceLogEntry entry in log) xml.Add(entry.ToXElement());
                    Reply(msg.Id, ServiceCommand.LogHistoryResp, xml.ToString(System.Xml.Linq.SaveOptions.DisableFormatting), client);
                    break;
                case ServiceCommand.LogEntryAdded:
                case ServiceCommand.LogHistoryResp:
                default:
                    break;
            }
        }

        /// <summary>
        /// returns service version
        /// </summary>
        /// <returns></returns>
        private static string GetServiceVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Sends current "pause" state to client
        /// </summary>
        /// <param name="id">Client message id (that should be sent back to client)</param>
        /// <param name="client">Client informations</param>
        private void SendPauseStatusToClient(int id, PipeServer.Client client)
        {
            // The registry value is sent, not the cached isPaused flag.
            Reply(id, ServiceCommand.IsPaused, GetPauseStatus() ? "1" : "0", client);
        }

        /// <summary>
        /// Sends reply message to client
        /// </summary>
        /// <param name="id">message id</param>
        /// <param name="cmd">reply command</param>
        private void Reply(int id, ServiceCommand cmd)
        {
            Reply(id, cmd, string.Empty, null);
        }

        /// <summary>
        /// Sends reply message to client
        /// </summary>
        /// <param name="id">message id</param>
        /// <param name="cmd">reply command</param>
        /// <param name="text">additional text to send</param>
        private void Reply(int id, ServiceCommand cmd, string text)
        {
            Reply(id, cmd, text, null);
        }

        /// <summary>
        /// Sends reply message to client
        /// </summary>
        /// <param name="id">message id</param>
        /// <param name="cmd">reply command</param>
        /// <param name="text">additional text to send</param>
        /// <param name="client">The client to send the reply to</param>
        private void Reply(int id, ServiceCommand cmd, string text, PipeServer.Client client)
        {
            ServiceMessage msg = new ServiceMessage(cmd, text);
            msg.Id = id;
            Reply(msg, client);
        }

        /// <summary>
        /// Sends reply message to client
        /// </summary>
        /// <param name="msg">message to send</param>
        private void Reply(ServiceMessage msg)
        {
            Reply(msg, null);
        }

        /// <summary>
        /// Sends reply message to client
        /// </summary>
        /// <param name="msg">message to send</param>
        /// <param name="client">The client to send the reply to</param>
        private void Reply(ServiceMessage msg, PipeServer.Client client)
        {
            server.SendMessage(msg.ToXmlString(), client);
        }


        /// <summary>
        /// Gets service "paused" state from registry
        /// </summary>
        private bool GetPauseStatus()
        {
            // CreateSubKey creates the key when it is absent. A missing value or a non-string
            // value reads as not paused.
            string val = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(PAUSE_KEY_PATH).GetValue(PAUSE_KEY_NAME) as string;
            return val == "1";
        }

        /// <summary>
        /// Sets service "pause" state
        /// </summary>
        /// <param name="pause">"Pause" or don't "pause"? 
        ///                    (true - set service in "pause" state; 
        ///                      false - "remove" it from "pause" state)</param>
        private void SetPauseStatus(bool pause)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(PAUSE_KEY_PATH);
            // Stored as the string "1" or "0", the only form GetPauseStatus recognises.
            key.SetValue(PAUSE_KEY_NAME, pause ? "1" : "0");
            key.Flush();
            // The in-memory flag changes only after the registry write and flush succeed.
            isPaused = pause;
        }

        /// <summary>
        /// Ivokes when a service config file is updated
        /// </summary>
        private void ConfigUpdated()
        {
            // If parsing throws, the caller catches it. The old config and timer then stay in
            // place.
            config = SchedulerConfig.CreateFromFile(configFile, TimeZoneInfo.Local, null);
            // Starting the search one second ahead skips an occurrence at the current instant.
            SetExecutionTimer(DateTime.Now.AddSeconds(1));
        }

        /// <summary>
        /// Sets service timer that will be invoked when next task should be executed
        /// </summary>
        /// <param name="startTime"></param>
        private void SetExecutionTimer(DateTime startTime)
        {
            Logger.Info(string.Format("Finding next task to execute, starting from: {0}, number of tasks: {1}", startTime.ToString(), config.Tasks.Count));

            // Keep the previous time so the client is told only when the next run changes.
            // firstExecTime starts at MinValue, so the first call always differs.
            DateTime previousExecTime = firstExecTime;
            // MaxValue is the seed for the minimum search. It is still there after the loop only
            // when no task yields an earlier time.
            firstExecTime = DateTime.MaxValue;
            foreach (Task task in config.Tasks)
            {
                DateTime nextTime = task.GetNextExecutionTime(startTime);
                Logger.Info("Next execution time for task: [" + task.Name + "] is " + nextTime.ToString());
                if (nextTime < firstExecTime)
                    firstExecTime = nextTime;
            }

            //if service is not paused and the next execution time has changed
            if (!isPaused && previousExecTime != firstExecTime)
                ClientLogNextTaskExecutionTime();

            //if no tasks to execute
            if (firstExecTime == DateTime.MaxValue)
            {
                Logger.Info("No tasks to execute");
                return;
            }

            if (tmr != null)
                tmr.Dispose();
            // A new one-shot timer replaces the old one. tmr_Elapsed disables it on firing, so
            // AutoReset never repeats it.
            tmr = new System.Timers.Timer();
            // System.Timers.Timer accepts only intervals above zero and at most Int32.MaxValue
            // milliseconds (about 24.8 days), so the wait is kept within that span. A later
            // firstExecTime (a monthly task) wakes the timer early and tmr_Elapsed waits on.
            tmr.Interval = Math.Min(Math.Max((firstExecTime - DateTime.Now).TotalMilliseconds, 1), int.MaxValue);
            tmr.Elapsed += new System.Timers.ElapsedEventHandler(tmr_Elapsed);
            tmr.Enabled = true;
            Logger.Info(string.Format("Next task will be executed in {0}ms, at {1}", tmr.Interval, firstExecTime.ToString()));
        }

        /// <summary>
        /// Sends log message about next task execution time to client
        /// </summary>
        private void ClientLogNextTaskExecutionTime()
        {
            // MinValue means no schedule has been computed yet. MaxValue means no task has a next
            // run.
            if (firstExecTime != DateTime.MinValue && firstExecTime != DateTime.MaxValue)
                ClientLog("Next task will be executed at " + firstExecTime.ToString());

            if (firstExecTime == DateTime.MaxValue)
                ClientLog("No tasks to execute");
        }

        /// <summary>
        /// Event hander invoked by system timer that indicates that a time to execute next task(s) is comming 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmr_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.Info("Time to execute something!");
            (sender as System.Timers.Timer).Enabled = false;

            // Woken before firstExecTime by the capped interval: wait on for the same time.
            if (DateTime.Now < firstExecTime)
            {
                SetExecutionTimer(firstExecTime);
                return;
            }

            // While paused nothing is enqueued, but the timer is still re-armed below. Times that
            // fall due during a pause are skipped, not caught up after Continue.
            if (!isPaused)
            {
                // A task is due when asking for its next time from firstExecTime gives back
                // firstExecTime itself. Every task sharing that instant is enqueued.
                foreach (Task task in config.Tasks)
                    if (task.GetNextExecutionTime(firstExecTime) == firstExecTime)
                        EnqueueTask(task.Clone(), firstExecTime);
            }

            // Searching from one second past the fired time keeps the same occurrence from being
            // found again. Example: fired at 08:00:00, the search starts at 08:00:01.
            SetExecutionTimer(firstExecTime.AddSeconds(1));
        }

        /// <summary>
        /// Adds task to queue
        /// </summary>
        /// <param name="task">Task to enqueue</param>
        private void EnqueueTask(Task task, DateTime queueTime)
        {
            ClientLog("Enqueue task: " + task.Name, ServiceLogSeverity.Debug);

            // At most one entry per task name is queued. A manual run and a timed run of the same
            // task collapse into one.
            if (taskQueue.ContainsItem(x => x.TaskName == task.Name))
                return;

            TaskQueueEntry entry = new TaskQueueEntry(task, queueTime);

            // Each entry gets its own clone of the SMTP settings, alongside the cloned task.
            if (config.SmtpSettings != null)
                entry.SmtpSettings = config.SmtpSettings.Clone();

            taskQueue.EnqueueItem(entry);
        }

        #region "Log" methods
        /// <summary>
        /// Sends text message to client
        /// </summary>
        /// <param name="message">Message to send</param>
        private void ClientLog(string message)
        {
            ClientLog(message, ServiceLogSeverity.Info);
        }

        /// <summary>
        /// Sends text message to client
        /// </summary>
        /// <param name="message">Message to send</param>
        /// <param name="severity">Message severity</param>
        private void ClientLog(string message, ServiceLogSeverity severity)
        {
            Logger.Info(string.Format("Client Log: {0}, Severity: {1}", message, severity));
            try
            {
                // Pipe, timer and task queue callbacks all log through here. The lock keeps sends
                // and ring buffer writes from interleaving.
                lock (server)
                {
                    ServiceLogEntry entry = new ServiceLogEntry(message, severity);
                    Logger.Info(entry.ToXmlString());
                    ServiceMessage msg = new ServiceMessage(ServiceCommand.LogEntryAdded, entry.ToXmlString());
                    // Log entries go out with Id 0, not a request id.
                    msg.Id = 0;
                    server.SendMessage(msg.ToXmlString());
                    // The entry is buffered only after the send returns. If SendMessage throws,
                    // the entry is missing from GetLog replies.
                    log.Add(entry);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Unable to send message to client: " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Stops the service
        /// </summary>
        public void Stop()
        {
            try
            {
                // Sent before the pipe stops so connected clients still receive it.
                ClientLog("Stop command received");
                // The timer is stopped first so no new tasks are enqueued. Then the pipe stops,
                // and pending queue entries are dropped.
                if (tmr != null && tmr.Enabled)
                    tmr.Enabled = false;
                if (server.Running)
                    server.Stop();
                Logger.Info("Piped service stopped");
                taskQueue.Stop(PendingItemAction.Forget);
                Logger.Info("Task queue stopped");
            }
            catch (Exception ex)
            {
                // Errors during shutdown are logged and not rethrown.
                Logger.Error("SchedulerServiceCore::Stop(). Error:\n" + ex.Message);
            }
        }
    }
}
