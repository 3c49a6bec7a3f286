/*
 * Main window of the application, a container for child forms that hosts a docked report manager
 * and shows the connection title, the time zone choice and the licence status. Load applies the
 * saved window layout and builds the title and time zone menu. FormClosed stores the layout, saves
 * settings, stops the scheduler service and writes a log entry. Two timers drive the background
 * work. A one-second timer checks the scheduler connection on every fifth tick. A licence timer
 * starts a BackgroundWorker whose completion handler updates the status strip and restarts that
 * timer. While a child form that implements IToolStripForm is active, its toolbar is merged into
 * the main one. Shared state is read from and written to GD.Instance.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Drawing.Drawing2D;
using MXreport.InternalClasses;
using MXreport.Properties;

using Cyronex.Utils;
using Cyronex.UI.Docking;
using MXreport.Scheduler;
using System.Drawing;
using MXreport.BugReport;
using Cyronex.Utils.Logger;
using MXreport.Types;

namespace MXreport
{
    // *************************************************************************************************
    //                                      internal class MainForm
    // *************************************************************************************************
    internal class MainForm : Form
    {
        #region ~~~~~~~~~~~~~~ Data ~~~~~~~~~~~~~~
        /// <summary>
        /// RegisterWindowMessage returns the same id in every process for the same name, so another
        /// instance can send this message to bring this window back.
        /// </summary>
        internal static int WM_SHOW_MXREPORT = Cyronex.Win32.API.RegisterWindowMessage("WM_SHOW_MXREPORT");

        /// <summary>
        /// Stays null until Load creates it, so the licence completion handler checks for null
        /// before reloading templates.
        /// </summary>
        private ReportManagerForm reportManagerForm;
        /// <summary>
        /// Counts ticks of the one-second timer; timer_Tick tests it modulo 5.
        /// </summary>
        private int timerTicks = 0;
        /// <summary>
        /// The child toolbar currently merged into toolbar, or null. MainForm_MdiChildActivate
        /// reverts it before merging the next one.
        /// </summary>
        private ToolStrip mergedToolStrip;
        #endregion


        #region ~~~~~~~~~~~~~~~~~~ Construction ~~~~~~~~~~~~~~~~

        /// <summary>
        /// The licence timer is enabled inside InitializeComponent, so periodic licence checks
        /// start from construction and Load does not need to start them.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            // InitializeComponent runs first and sets 1860000 ms, so this value wins: 10 * 60 *
            // 1000 = 600000 ms, one check every ten minutes.
            timerCheckLicense.Interval = 10 * 60 * 1000;
        }

        #endregion

           
        #region ~~~~~~~~~~~~~~~~~~ Window messages perform restore of the window ~~~~~~~~~~~~~~~~
        protected override void WndProc(ref Message m)
        {
            // This handler allows to restore application window when new instance try to start.          

            if (m.Msg == WM_SHOW_MXREPORT)
            {
                RestoreWindow();
            }

            // The message still goes to the base handler so normal processing continues after the
            // restore.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Only a minimized window changes state, so a maximized window stays maximized. Activate
        /// then brings the window to the front in either case.
        /// </summary>
        void RestoreWindow()
        {
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }
            Activate();
        }
        #endregion
        

        #region ~~~~~~~~~~~~~ On Load, Exit, Close ~~~~~~~~~~~~~
        /// <summary>
        /// Runs once before the form is first shown. With no stored window state, none of the saved
        /// layout is applied and the designer size and centred start stay.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            /* Restore the window state. But if the window is minimizes, restore to normal*/
            if (GD.Instance.AppSettings.WindowState != null)
            {
                FormWindowState fws = GD.Instance.AppSettings.WindowState.Value;
                // A window saved as minimized is reopened maximized.
                if (fws == FormWindowState.Minimized)
                    fws = FormWindowState.Maximized;

                // The state is set before the size and position, so a stored Normal window then
                // receives its remembered bounds.
                WindowState = fws;

                /* If a non-zero window size has been remembered and that size is grater than the minimum window size,
                 * then restore the size.
                 */
                if (GD.Instance.AppSettings.WindowSize.Width > MinimumSize.Width &&
                    GD.Instance.AppSettings.WindowSize.Height > MinimumSize.Height)
                {
                    // Size and position are restored only when both remembered dimensions exceed
                    // MinimumSize (949 x 708). A zero or smaller size keeps the designer size and
                    // the centred start.
                    Size = GD.Instance.AppSettings.WindowSize;
                    // Negative coordinates are clamped to 0, so the top-left corner is never
                    // placed left of or above the origin.
                    Left = GD.Instance.AppSettings.WindowPos.X < 0 ? 0 : GD.Instance.AppSettings.WindowPos.X;
                    Top = GD.Instance.AppSettings.WindowPos.Y < 0 ? 0 : GD.Instance.AppSettings.WindowPos.Y;
                }
            }

            // The title and the time zone menu both read the connection manager in GD.Instance.
            RefreshTitle();
            RefreshTimeZone();

            // Kept in a field because licence checks reload its template list.
            reportManagerForm = new ReportManagerForm();
            // Show with the dock panel places the report manager inside mainDock, not as a
            // separate window.
            reportManagerForm.Show(mainDock);

            tsddTimeZone.Alignment = ToolStripItemAlignment.Right;
            // Clears the designer's placeholder "status" text.
            tsslStatus.Text = "";

            // Shows the licence label from the state known at load, before any background check
            // has run.
            UpdateLicenseStatus();

            // The entry is shown only if the documentation file exists at load.
            documentationToolStripMenuItem.Visible = File.Exists(GlobalConstants.DocumentationFile);
            // The one-second timer starts only here, after the report manager is docked.
            timer.Enabled = true;
        }

      

        /// <summary>
        /// Close raises FormClosed, so exiting through this item still saves the settings and stops
        /// the scheduler.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion


        #region ~~~~~~~~~~~~~ Menu (File) ~~~~~~~~~~~~~
        private void MainForm_MdiChildActivate(object sender, EventArgs e)
        {
            // Reverting first removes the items merged from the previously active child, so they
            // do not pile up on each switch. With no active child the toolbar keeps only its own
            // items. The merged toolbar is named, as Mono's RevertMerge throws when nothing was merged.
            if (mergedToolStrip != null)
                ToolStripManager.RevertMerge(toolbar, mergedToolStrip);

            // A child that does not implement IToolStripForm leaves this null, so nothing is
            // merged and the next activation skips the revert.
            mergedToolStrip = (ActiveMdiChild as IToolStripForm)?.MainToolStrip();
            if (mergedToolStrip != null)
            {
                // The child's items are merged into toolbar, the target passed second.
                ToolStripManager.Merge(mergedToolStrip, toolbar);
            }
        }


        /// <summary>
        /// Also wired to the hidden Open File toolbar button. A ".frx" file picked through the
        /// second dialog filter reaches this point but opens nothing.
        /// </summary>
        private void openReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Only file names ending in ".zrt" are opened in the template editor.
                if (openDialog.FileName.EndsWith(".zrt"))
                {
                    // The template is built from the file against the current schema in
                    // GD.Instance.
                    ReportTemplate template = ReportTemplate.CreateFromFile(openDialog.FileName, GD.Instance.Schema);
                    EditReportForm drf = new EditReportForm();
                    drf.MdiParent = this;
                    drf.Template = template;
                    drf.Show();
                    // Maximized is set after Show, once the child has been attached to this
                    // container.
                    drf.WindowState = FormWindowState.Maximized;
                }              
            }
        }
        #endregion


        /// <summary>
        /// Runs after the window has closed. The state, size and position read here are written
        /// back by the next Load.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            /* Remeber window state and window positions */
            GD.Instance.AppSettings.WindowState = WindowState;
            GD.Instance.AppSettings.WindowSize = Size;
            // Position is stored as the top-left corner. Load clamps negative values to 0 when it
            // reads them back.
            GD.Instance.AppSettings.WindowPos = new Point (Left, Top);

            /* Save settings */
            GD.Instance.SaveAppSettings();

            /* Stop the scheduler service */
            GD.Instance.SchedulerService.Stop();

            // Settings are saved and the scheduler stopped before this point, so the layout is
            // kept even if logging the close throws.
            Logger.Info("MXreport closed");

            // The connected user's name from the MX connection goes into the message written to
            // the MX log.
            string log = string.Format("User '{0}' unauthenticated. Application closed (UI).", GD.Instance.ConnectionManager.MxConnection.MXUser);
            GD.Instance.ConnectionManager.sManager.MXreport2MX_log_mxreport(log, "", 0); // logging activity to mx log
        }

     
        
        #region ~~~~~~~~~~~~~ Menu (Window) ~~~~~~~~~~~~~

        /// <summary>
        /// Modal, so the handler returns only after the dialog closes.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutForm about = new AboutForm();
            about.ShowDialog();
        }
        #endregion


        
        #region ~~~~~~~~~~~~~ Refreshing process ~~~~~~~~~~~~~
        /// <summary>
        /// Called from Load. Debug and administrator markers are appended in that order after the
        /// formatted base title.
        /// </summary>
        private void RefreshTitle()
        {
            string title = "MXreport [{0}] [version {1}]";

            // MxConnection is formatted by its ToString. With debug mode and administrator both
            // set, the title reads "MXreport [conn] [version v] [DEBUG] [Administrator]".
            Text = string.Format(title, GD.Instance.ConnectionManager.MxConnection,
                GD.AssemblyVersion);

            if (GD.IsDebugMode)
                Text += " [DEBUG]";

            if (GD.IsAdministrator)
                Text += " [Administrator]";
        }
        #endregion


       
        private void timerCheckTrial_Tick(object sender, EventArgs e)
        {
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
        }

        private void RefreshTimeZone()
        {
            // Clearing drops the designer items, so only the three entries built below reach the
            // menu. The entry of the stored zone is the one checked and shown.
            cmsTimeZone.Items.Clear();
            // Set first to the stored zone, so if no entry below matches it, the stored name stays
            // visible.
            tsddTimeZone.Text = GD.Instance.AppSettings.TimeZone;

            // The MX zone comes from the session manager. The PC zone comes from TimeZoneManager.
            // The tags 1 to 3 follow this order.
            AddTimeZoneItem(string.Format("This MX timezone {0}", GD.Instance.ConnectionManager.sManager.TimeZone), 1);
            AddTimeZoneItem(string.Format("This PC timezone {0}", TimeZoneManager.GetCurrentTimezone()), 2);
            AddTimeZoneItem("GMT", 3);
        }

        private void AddTimeZoneItem(string text, int tag)
        {
            // Example: with the stored zone "GMT", the first two entries end in other zones and
            // stay unchecked, and the third entry, "GMT", is checked and its text shown.
            ToolStripMenuItem tsmi = new ToolStripMenuItem(text);
            tsmi.Tag = tag;
            // The zone of an entry is its last word, as timeZoneItem_Click stores it; when the MX
            // and the PC share the zone, only the first entry is checked.
            tsmi.Checked = text.Split(' ').Last() == GD.Instance.AppSettings.TimeZone &&
                !cmsTimeZone.Items.Cast<ToolStripMenuItem>().Any(i => i.Checked);
            tsmi.Click += timeZoneItem_Click;

            // The dropdown button shows the checked entry's full text, replacing the stored zone
            // name set by RefreshTimeZone.
            if (tsmi.Checked)
                tsddTimeZone.Text = tsmi.Text;

            cmsTimeZone.Items.Add(tsmi);
        }

        /// <summary>
        /// Every entry's Click is wired here by AddTimeZoneItem, so sender is always one of those
        /// menu items.
        /// </summary>
        private void timeZoneItem_Click(object sender, EventArgs e)
        {
            // Uncheck all items
            foreach (var item in cmsTimeZone.Items)
                ((ToolStripMenuItem)item).Checked = false;


            ToolStripMenuItem tmsiSender = (ToolStripMenuItem)sender;

            // Parse an available timezone name
            string[] timeZoneParts = tmsiSender.Text.Split(' ');
            // The button shows the whole entry text, while the settings keep only its last word.
            tsddTimeZone.Text = tmsiSender.Text;
            // The last space-separated word of the item text becomes the stored zone. "This PC
            // timezone X" stores "X" and "GMT" stores "GMT". A zone name that itself holds spaces
            // keeps only its last word.
            GD.Instance.AppSettings.TimeZone = timeZoneParts[timeZoneParts.GetUpperBound(0)].Trim();

            // Select a new timezone
            tmsiSender.Checked = true;
        }

        /// <summary>
        /// BackgroundWorker allows one run at a time. Calling this while a check is still running
        /// throws InvalidOperationException.
        /// </summary>
        private void CheckLicense()
        {
            backgroundWorkerCheckLicense.RunWorkerAsync();            
        }

        /// <summary>
        /// Fires every 600000 ms. DoWork stops this timer and the completion handler starts it
        /// again.
        /// </summary>
        private void timerCheckLicense_Tick(object sender, EventArgs e)
        {
            CheckLicense();
        }

        /// <summary>
        /// The using block disposes the form after the dialog closes.
        /// </summary>
        private void tsmiReportBug_Click(object sender, EventArgs e)
        {
            using (var bugReportForm = new MXreport.BugReport.BugReportForm())
            {
                bugReportForm.ShowDialog();
            }
        }

        /// <summary>
        /// Opens the scheduler window modally.
        /// </summary>
        private void schedulerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SchedulerMainForm schedulerForm = new SchedulerMainForm();
            schedulerForm.ShowDialog();
        }

        /// <summary>
        /// Enabled only at the end of Load, so counting starts after the report manager is docked.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            ++timerTicks;
            // The timer ticks every 1000 ms, so the scheduler connection is checked on every fifth
            // tick, once every 5 seconds.
            if (timerTicks % 5 == 0)
                CheckSchedulerServiceConnection();
        }

        private void CheckSchedulerServiceConnection()
        {
            // A connected service is left alone. Connect is tried again at most once every 5
            // seconds while it stays disconnected.
            if (!GD.Instance.SchedulerService.Connected)
            {
                // Connect is started only while the service reports NotConnected. Any other status
                // is left alone.
                if (GD.Instance.SchedulerService.GetStatus() == SchedulerServiceStatus.NotConnected)
                    GD.Instance.SchedulerService.Connect();
            }
        }

        private void documentationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The file is checked again because it may be removed after load. Any failure from
                // Process.Start is shown as a message instead of leaving the handler.
                if (File.Exists(GlobalConstants.DocumentationFile))
                {
                    System.Diagnostics.Process.Start(GlobalConstants.DocumentationFile);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Documentation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// The same caption appears as the label text, set by UpdateLicenseStatus.
        /// </summary>
        private void tsslLicenseNotValid_Click(object sender, EventArgs e)
        {
            MessageBox.Show(GD.Instance.ConnectionManager.LicenseValidationMessage,
                            GD.Instance.ConnectionManager.LicenseValidationCaption,
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

            // After the message the licence is verified again at once.
            CheckLicense();
        }

        /// <summary>
        /// Passes true, so the dialog opens whatever arguments the program was started with.
        /// </summary>
        private void commandLineArgumentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowHelpMessage(true);
        }

        public static bool ShowHelpMessage(bool ui = false)
        {
            // Static, so it needs no instance. The dialog opens for "help" or "h" on the command
            // line, or when ui is set. Returns whether it was shown.
            if (CommandLineParser.Instance.ParamExists("help") ||
                CommandLineParser.Instance.ParamExists("h") || ui)
            {
                // The dialog text is built by CommandLineHelper each time the dialog opens.
                var commandLineForm = new CommandLineArgsDescription();
                commandLineForm.Description = CommandLineHelper.GetCommandLineHelpText();
                commandLineForm.ShowDialog();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs on the worker thread started by CheckLicense. The outcome is not returned through
        /// e. The completion handler reads it from ConnectionManager.
        /// </summary>
        private void backgroundWorkerCheckLicense_DoWork(object sender, DoWorkEventArgs e)
        {
            Logger.Log();

            // The check timer is stopped here and started again only when the worker completes, so
            // the next periodic check is counted from the end of this one.
            timerCheckLicense.Stop();

            // Hides the label while the check runs; UpdateLicenseStatus sets it again afterwards.
            tsslLicenseNotValid.Visible = false;

            tsslStatus.Text = "License verification...";

            // Tag keeps the licence validity from before this check, so the completion handler can
            // tell whether VerifyLicense changed it.
            Tag = GD.Instance.ConnectionManager.IsLicenseValid;

            // Updates IsLicenseValid and the validation status and caption read by
            // UpdateLicenseStatus.
            GD.Instance.ConnectionManager.VerifyLicense();
        }

        /// <summary>
        /// Raised after DoWork finishes. It always clears the busy text, refreshes the label and
        /// restarts the timer.
        /// </summary>
        private void backgroundWorkerCheckLicense_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            tsslStatus.Text = String.Empty;

            // The template list is reloaded only when validity changed during this check, and only
            // once the report manager exists.
            if ((bool)Tag != GD.Instance.ConnectionManager.IsLicenseValid && reportManagerForm != null)
            {
                reportManagerForm.LoadTemplateList("");
            }

            // Runs whether or not validity changed, so caption and icon follow the latest status.
            UpdateLicenseStatus();

            timerCheckLicense.Start();
        }

        /// <summary>
        /// The label is shown only while the licence is invalid. Its icon follows the status, with
        /// no icon for any status other than LicenseError or DatabaseError.
        /// </summary>
        private void UpdateLicenseStatus()
        {
            // Caption and visibility are set separately: the label text updates even while it
            // stays hidden for a valid licence.
            tsslLicenseNotValid.Text = GD.Instance.ConnectionManager.LicenseValidationCaption;
            tsslLicenseNotValid.Visible = !GD.Instance.ConnectionManager.IsLicenseValid;
            if (GD.Instance.ConnectionManager.LicenseValidationStatus == LicenseValidationResult.LicenseError)
            {
                tsslLicenseNotValid.Image = Resources.Warning;
            }
            else if (GD.Instance.ConnectionManager.LicenseValidationStatus == LicenseValidationResult.DatabaseError)
            {
                tsslLicenseNotValid.Image = Resources.DbError;
            }
            else
            {
                tsslLicenseNotValid.Image = null;
            }
        }

        #region Windows Form Designer generated code

        private IContainer components;
        private StatusStrip status;
        private MenuStrip mainMenu;
        private ToolStrip toolbar;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripSeparator tssFile;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem windowsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripButton toolStripButton3;
        private ToolStripButton toolStripButton4;
        private OpenFileDialog openDialog;
        /// <summary>
        /// Public dock panel that fills the client area. The report manager is docked into it in
        /// Load.
        /// </summary>
        public DockPanel mainDock;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem schedulerToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripStatusLabel tsslExpirationLabel;
        /// <summary>
        /// Set to a 120000 ms interval in InitializeComponent, but not enabled there.
        /// </summary>
        private Timer timerCheckTrial;
        private ContextMenuStrip cmsTimeZone;
        private ToolStripMenuItem tsmiLocalPC;
        private ToolStripMenuItem tsmiMX;
        private ToolStripMenuItem tsmiGMT;
        private ToolStripDropDownButton tsddTimeZone;
        /// <summary>
        /// Enabled in InitializeComponent. The constructor replaces its designer interval.
        /// </summary>
        private Timer timerCheckLicense;
        private ToolStripMenuItem tsmiReportBug;
        private Timer timer;
        private ToolStripMenuItem documentationToolStripMenuItem;
        private ToolStripStatusLabel tsslLicenseNotValid;
        private ToolStripMenuItem commandLineArgumentsToolStripMenuItem;
        private ToolStripSeparator tssAbout;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripStatusLabel tsslStatus;
        /// <summary>
        /// Runs the licence check; its DoWork and RunWorkerCompleted handlers are subscribed in
        /// InitializeComponent.
        /// </summary>
        private BackgroundWorker backgroundWorkerCheckLicense;

        protected override void Dispose(bool disposing)
        {
            // components owns the timers and the time zone menu created with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, menus, timers and dock panel skin, and subscribes every event
        /// handler in this class. It must run before anything touches these fields, which is why
        /// the constructor calls it first. The three time zone entries added here are cleared and
        /// replaced by RefreshTimeZone at load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            DockPanelSkin dockPanelSkin1 = new DockPanelSkin();
            AutoHideStripSkin autoHideStripSkin1 = new AutoHideStripSkin();
            DockPanelGradient dockPanelGradient1 = new DockPanelGradient();
            TabGradient tabGradient1 = new TabGradient();
            DockPaneStripSkin dockPaneStripSkin1 = new DockPaneStripSkin();
            DockPaneStripGradient dockPaneStripGradient1 = new DockPaneStripGradient();
            TabGradient tabGradient2 = new TabGradient();
            DockPanelGradient dockPanelGradient2 = new DockPanelGradient();
            TabGradient tabGradient3 = new TabGradient();
            DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new DockPaneStripToolWindowGradient();
            TabGradient tabGradient4 = new TabGradient();
            TabGradient tabGradient5 = new TabGradient();
            DockPanelGradient dockPanelGradient3 = new DockPanelGradient();
            TabGradient tabGradient6 = new TabGradient();
            TabGradient tabGradient7 = new TabGradient();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.status = new StatusStrip();
            this.tsslStatus = new ToolStripStatusLabel();
            this.tsslExpirationLabel = new ToolStripStatusLabel();
            this.tsslLicenseNotValid = new ToolStripStatusLabel();
            this.tsddTimeZone = new ToolStripDropDownButton();
            this.cmsTimeZone = new ContextMenuStrip(this.components);
            this.tsmiLocalPC = new ToolStripMenuItem();
            this.tsmiMX = new ToolStripMenuItem();
            this.tsmiGMT = new ToolStripMenuItem();
            this.mainMenu = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.tssFile = new ToolStripSeparator();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.toolsToolStripMenuItem = new ToolStripMenuItem();
            this.schedulerToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.tsmiReportBug = new ToolStripMenuItem();
            this.windowsToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.documentationToolStripMenuItem = new ToolStripMenuItem();
            this.commandLineArgumentsToolStripMenuItem = new ToolStripMenuItem();
            this.tssAbout = new ToolStripSeparator();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.toolbar = new ToolStrip();
            this.toolStripButton3 = new ToolStripButton();
            this.toolStripButton4 = new ToolStripButton();
            this.toolStripSeparator = new ToolStripSeparator();
            this.openDialog = new OpenFileDialog();
            this.timerCheckTrial = new Timer(this.components);
            this.timerCheckLicense = new Timer(this.components);
            this.timer = new Timer(this.components);
            this.mainDock = new DockPanel();
            this.backgroundWorkerCheckLicense = new BackgroundWorker();
            this.status.SuspendLayout();
            this.cmsTimeZone.SuspendLayout();
            this.mainMenu.SuspendLayout();
            this.toolbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // status
            // 
            this.status.ImageScalingSize = new Size(24, 24);
            this.status.Items.AddRange(new ToolStripItem[] {
            this.tsslStatus,
            this.tsslExpirationLabel,
            this.tsslLicenseNotValid,
            this.tsddTimeZone});
            this.status.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.status.Location = new Point(0, 1143);
            this.status.Name = "status";
            this.status.Padding = new Padding(2, 0, 21, 0);
            this.status.Size = new Size(1896, 32);
            this.status.TabIndex = 1;
            this.status.Text = "statusStrip1";
            // 
            // tsslStatus
            // 
            this.tsslStatus.Name = "tsslStatus";
            this.tsslStatus.Size = new Size(59, 25);
            this.tsslStatus.Text = "status";
            // 
            // tsslExpirationLabel
            // 
            this.tsslExpirationLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            this.tsslExpirationLabel.ForeColor = Color.Red;
            this.tsslExpirationLabel.Image = Resources.Warning;
            this.tsslExpirationLabel.Name = "tsslExpirationLabel";
            this.tsslExpirationLabel.Size = new Size(169, 25);
            this.tsslExpirationLabel.Text = "expiration label";
            this.tsslExpirationLabel.Visible = false;
            // 
            // tsslLicenseNotValid
            // 
            this.tsslLicenseNotValid.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            this.tsslLicenseNotValid.ForeColor = Color.Red;
            this.tsslLicenseNotValid.Image = Resources.DbError;
            this.tsslLicenseNotValid.Name = "tsslLicenseNotValid";
            this.tsslLicenseNotValid.Size = new Size(182, 25);
            this.tsslLicenseNotValid.Text = "License Not Valid";
            this.tsslLicenseNotValid.Visible = false;
            this.tsslLicenseNotValid.Click += new EventHandler(this.tsslLicenseNotValid_Click);
            // 
            // tsddTimeZone
            // 
            this.tsddTimeZone.Alignment = ToolStripItemAlignment.Right;
            this.tsddTimeZone.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsddTimeZone.DropDown = this.cmsTimeZone;
            this.tsddTimeZone.Font = new Font("Segoe UI", 9F, FontStyle.Underline);
            this.tsddTimeZone.ForeColor = SystemColors.HotTrack;
            this.tsddTimeZone.ImageTransparentColor = Color.Magenta;
            this.tsddTimeZone.MergeIndex = 2;
            this.tsddTimeZone.Name = "tsddTimeZone";
            this.tsddTimeZone.Size = new Size(167, 29);
            this.tsddTimeZone.Text = "Local PC (+03:00)";
            this.tsddTimeZone.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // cmsTimeZone
            // 
            this.cmsTimeZone.ImageScalingSize = new Size(24, 24);
            this.cmsTimeZone.Items.AddRange(new ToolStripItem[] {
            this.tsmiLocalPC,
            this.tsmiMX,
            this.tsmiGMT});
            this.cmsTimeZone.Name = "cmsTimeZone";
            this.cmsTimeZone.OwnerItem = this.tsddTimeZone;
            this.cmsTimeZone.Size = new Size(193, 100);
            // 
            // tsmiLocalPC
            // 
            this.tsmiLocalPC.Name = "tsmiLocalPC";
            this.tsmiLocalPC.Size = new Size(192, 32);
            this.tsmiLocalPC.Text = "Local PC__";
            // 
            // tsmiMX
            // 
            this.tsmiMX.Enabled = false;
            this.tsmiMX.Name = "tsmiMX";
            this.tsmiMX.Size = new Size(192, 32);
            this.tsmiMX.Text = "MX";
            // 
            // tsmiGMT
            // 
            this.tsmiGMT.Name = "tsmiGMT";
            this.tsmiGMT.Size = new Size(192, 32);
            this.tsmiGMT.Text = "GMT (+00:00)";
            // 
            // mainMenu
            // 
            this.mainMenu.GripMargin = new Padding(2, 2, 0, 2);
            this.mainMenu.ImageScalingSize = new Size(24, 24);
            this.mainMenu.Items.AddRange(new ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.windowsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.mainMenu.Location = new Point(0, 0);
            this.mainMenu.MdiWindowListItem = this.windowsToolStripMenuItem;
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new Size(1896, 33);
            this.mainMenu.TabIndex = 2;
            this.mainMenu.Text = "mainMenu";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.tssFile,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(54, 29);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // tssFile
            // 
            this.tssFile.MergeAction = MergeAction.Insert;
            this.tssFile.MergeIndex = 100;
            this.tssFile.Name = "tssFile";
            this.tssFile.Size = new Size(195, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.MergeAction = MergeAction.Insert;
            this.exitToolStripMenuItem.MergeIndex = 110;
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.X;
            this.exitToolStripMenuItem.Size = new Size(198, 34);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.schedulerToolStripMenuItem,
            this.toolStripSeparator1,
            this.tsmiReportBug});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new Size(69, 29);
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // schedulerToolStripMenuItem
            // 
            this.schedulerToolStripMenuItem.Image = Resources.Clock;
            this.schedulerToolStripMenuItem.Name = "schedulerToolStripMenuItem";
            this.schedulerToolStripMenuItem.Size = new Size(266, 34);
            this.schedulerToolStripMenuItem.Text = "Open &Scheduler...";
            this.schedulerToolStripMenuItem.Click += new EventHandler(this.schedulerToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(263, 6);
            // 
            // tsmiReportBug
            // 
            this.tsmiReportBug.Name = "tsmiReportBug";
            this.tsmiReportBug.Size = new Size(266, 34);
            this.tsmiReportBug.Text = "&Report a problem...";
            this.tsmiReportBug.Click += new EventHandler(this.tsmiReportBug_Click);
            // 
            // windowsToolStripMenuItem
            // 
            this.windowsToolStripMenuItem.Name = "windowsToolStripMenuItem";
            this.windowsToolStripMenuItem.Size = new Size(94, 29);
            this.windowsToolStripMenuItem.Text = "&Window";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.documentationToolStripMenuItem,
            this.commandLineArgumentsToolStripMenuItem,
            this.tssAbout,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new Size(65, 29);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // documentationToolStripMenuItem
            // 
            this.documentationToolStripMenuItem.Name = "documentationToolStripMenuItem";
            this.documentationToolStripMenuItem.Size = new Size(339, 34);
            this.documentationToolStripMenuItem.Text = "Documentation...";
            this.documentationToolStripMenuItem.Click += new EventHandler(this.documentationToolStripMenuItem_Click);
            // 
            // commandLineArgumentsToolStripMenuItem
            // 
            this.commandLineArgumentsToolStripMenuItem.Name = "commandLineArgumentsToolStripMenuItem";
            this.commandLineArgumentsToolStripMenuItem.Size = new Size(339, 34);
            this.commandLineArgumentsToolStripMenuItem.Text = "Command Line Arguments...";
            this.commandLineArgumentsToolStripMenuItem.Click += new EventHandler(this.commandLineArgumentsToolStripMenuItem_Click);
            // 
            // tssAbout
            // 
            this.tssAbout.Name = "tssAbout";
            this.tssAbout.Size = new Size(336, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new Size(339, 34);
            this.aboutToolStripMenuItem.Text = "&About...";
            this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // toolbar
            // 
            this.toolbar.ImageScalingSize = new Size(24, 24);
            this.toolbar.Items.AddRange(new ToolStripItem[] {
            this.toolStripButton3,
            this.toolStripButton4,
            this.toolStripSeparator});
            this.toolbar.Location = new Point(0, 33);
            this.toolbar.Name = "toolbar";
            this.toolbar.Padding = new Padding(0, 0, 3, 0);
            this.toolbar.RenderMode = ToolStripRenderMode.Professional;
            this.toolbar.Size = new Size(1896, 25);
            this.toolbar.TabIndex = 3;
            this.toolbar.Text = "toolStrip1";
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButton3.Image = Resources.New;
            this.toolStripButton3.ImageTransparentColor = Color.Magenta;
            this.toolStripButton3.MergeIndex = 1;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new Size(34, 28);
            this.toolStripButton3.Text = "New Report";
            this.toolStripButton3.Visible = false;
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripButton4.Image = Resources.Open;
            this.toolStripButton4.ImageTransparentColor = Color.Magenta;
            this.toolStripButton4.MergeIndex = 5;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new Size(34, 28);
            this.toolStripButton4.Text = "Open File";
            this.toolStripButton4.Visible = false;
            this.toolStripButton4.Click += new EventHandler(this.openReportToolStripMenuItem_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.MergeIndex = 30;
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new Size(6, 25);
            this.toolStripSeparator.Visible = false;
            // 
            // openDialog
            // 
            this.openDialog.Filter = "MX Report Templates (*.zrt)|*zrt|Generated Reports (*.frx)|*.frx";
            // 
            // timerCheckTrial
            // 
            this.timerCheckTrial.Interval = 120000;
            this.timerCheckTrial.Tick += new EventHandler(this.timerCheckTrial_Tick);
            // 
            // timerCheckLicense
            // 
            this.timerCheckLicense.Enabled = true;
            this.timerCheckLicense.Interval = 1860000;
            this.timerCheckLicense.Tick += new EventHandler(this.timerCheckLicense_Tick);
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            // 
            // mainDock
            // 
            this.mainDock.ActiveAutoHideContent = null;
            this.mainDock.AllowEndUserNestedDocking = false;
            this.mainDock.Dock = DockStyle.Fill;
            this.mainDock.DockBackColor = SystemColors.Control;
            this.mainDock.Location = new Point(0, 58);
            this.mainDock.Margin = new Padding(4, 5, 4, 5);
            this.mainDock.Name = "mainDock";
            this.mainDock.ShowDocumentIcon = true;
            this.mainDock.Size = new Size(1896, 1085);
            dockPanelGradient1.EndColor = SystemColors.ControlLight;
            dockPanelGradient1.LinearGradientMode = LinearGradientMode.ForwardDiagonal;
            dockPanelGradient1.StartColor = SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            tabGradient1.EndColor = SystemColors.Control;
            tabGradient1.StartColor = SystemColors.Control;
            tabGradient1.TextColor = SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            tabGradient2.EndColor = SystemColors.ControlLightLight;
            tabGradient2.LinearGradientMode = LinearGradientMode.Vertical;
            tabGradient2.StartColor = SystemColors.ControlLight;
            tabGradient2.TextColor = SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = SystemColors.ControlLightLight;
            dockPanelGradient2.LinearGradientMode = LinearGradientMode.Vertical;
            dockPanelGradient2.StartColor = SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = SystemColors.ControlLight;
            tabGradient3.StartColor = SystemColors.ControlLight;
            tabGradient3.TextColor = SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            tabGradient4.EndColor = SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = LinearGradientMode.Vertical;
            tabGradient4.StartColor = SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = SystemColors.Control;
            tabGradient5.StartColor = SystemColors.Control;
            tabGradient5.TextColor = SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = SystemColors.ControlLight;
            dockPanelGradient3.StartColor = SystemColors.ControlLight;
            dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = SystemColors.GradientInactiveCaption;
            tabGradient6.LinearGradientMode = LinearGradientMode.Vertical;
            tabGradient6.StartColor = SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = Color.Transparent;
            tabGradient7.StartColor = Color.Transparent;
            tabGradient7.TextColor = SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            this.mainDock.Skin = dockPanelSkin1;
            this.mainDock.TabIndex = 8;
            // 
            // backgroundWorkerCheckLicense
            // 
            this.backgroundWorkerCheckLicense.DoWork += new DoWorkEventHandler(this.backgroundWorkerCheckLicense_DoWork);
            this.backgroundWorkerCheckLicense.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorkerCheckLicense_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1896, 1175);
            this.Controls.Add(this.mainDock);
            this.Controls.Add(this.toolbar);
            this.Controls.Add(this.status);
            this.Controls.Add(this.mainMenu);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.mainMenu;
            this.Margin = new Padding(4, 5, 4, 5);
            this.MinimumSize = new Size(949, 708);
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "MX Report Generator";
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new EventHandler(this.MainForm_Load);
            this.MdiChildActivate += new EventHandler(this.MainForm_MdiChildActivate);
            this.Shown += new EventHandler(this.MainForm_Shown);
            this.status.ResumeLayout(false);
            this.status.PerformLayout();
            this.cmsTimeZone.ResumeLayout(false);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.toolbar.ResumeLayout(false);
            this.toolbar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
