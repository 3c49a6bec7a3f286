/*
 * Drives the scheduler's schedule menus, task editor and main window through their controls, then
 * reads the configuration file back to check what each action saved. The constructor writes three
 * report templates into a test folder, resyncs the report store and saves an empty task and FTP
 * list. It then sets the registry pause value to "0", starts the service core in-process on the
 * saved file and connects the service manager. Modal dialogs are answered by the steps given to
 * WithDialogs. Private controls are reached through Get, and results are read fresh from disk with
 * Saved. Dispose closes the window, stops the manager and the core, restores the pause value and
 * deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using MXreport.Scheduler;
using MXreport.Scheduler.Forms;
using MXreport.SchedulerService;
using MXreport.Types;
using Cyronex.Utils;
using Xunit;
using DayOfWeek = System.DayOfWeek;
using Timer = System.Windows.Forms.Timer;

namespace MXreport.Tests
{
  /// <summary>
  /// The scheduler as the program shows it: the schedule menus, the task editor and the scheduler
  /// window, after a login to the test database, with the service core running in-process on the
  /// configuration file the program saves.
  /// </summary>
  public class SchedulerUiTests : IDisposable
  {
    /// <summary>
    /// The registry subkey under the local machine that holds the "Paused" value; the scheduler
    /// window writes "1" or "0" there and the tests read it back.
    /// </summary>
    const string PauseKey = @"Software\Cyronex\MXreport\Scheduler";
    /// <summary>
    /// Dispose deletes this folder recursively, so only files made for these tests belong in it.
    /// </summary>
    static readonly string Folder = GlobalConstants.RootReportsPath + "\\SchedulerUiTests";
    /// <summary>
    /// A field initializer runs before the constructor body sets "0", so this keeps the earlier
    /// value (null if there was none) for Dispose to put back.
    /// </summary>
    readonly object savedPause = Registry.LocalMachine.CreateSubKey(PauseKey).GetValue("Paused");
    readonly SchedulerServiceCore core;
    /// <summary>
    /// Set only by OpenScheduler; it stays null in tests that never open the window, which Dispose
    /// allows for.
    /// </summary>
    SchedulerMainForm scheduler;

    static SchedulerConfig Config => GD.Instance.SchedulerConfig;

    /// <summary>A report's path as the report store lists it (and the report manager passes it on).</summary>
    static string Stored(string name) => GD.Instance.ReportsDb.Select(i => i.Path).Single(p => p.Replace('\\', '/').EndsWith("/" + name));
    /// <summary>
    /// These look the path up again on each use, so they only resolve after the constructor has
    /// resynced the store with the new files.
    /// </summary>
    static string Daily => Stored("SchedulerUiTests/Daily.zrt");
    static string Monthly => Stored("SchedulerUiTests/Monthly.zrt");
    static string Weekly => Stored("SchedulerUiTests/Weekly.zrt");

    /// <summary>
    /// A static constructor runs once, before the first instance is made; if the shared instance
    /// already has a scheduler configuration, the login is not repeated.
    /// </summary>
    static SchedulerUiTests()
    {
      if (GD.Instance.SchedulerConfig != null)
        return;
      // Logged in as a command-line run is (without the one-time code).
      GD.Instance.ConnectionManager.skipMFA = true;
      GD.Instance.ConnectionManager.Connect(new MXConnection
      {
        MXAddress = TestDb.Host, UseExternalArchive = true, MySqlHost = TestDb.Host, MySqlPort = TestDb.Port,
        MySqlUser = TestDb.User, MySqlPassword = TestDb.Password, MySqlDb = TestDb.Database
      });
      // The data is loaded once after connecting, and every test instance reuses it.
      GD.Instance.LoadData();
    }

    public SchedulerUiTests()
    {
      // CreateDirectory does nothing if the folder is already there.
      Directory.CreateDirectory(Folder);
      // The three templates start from the same file, so Daily and Monthly are identical and
      // differ only in name.
      string template = File.ReadAllText(Path.Combine(GlobalConstants.InternalDataPath, "cdr.zrt"));
      File.WriteAllText(Folder + "\\Daily.zrt", template);
      File.WriteAllText(Folder + "\\Monthly.zrt", template);
      // Weekly.zrt asks for the caller as a parameter, so a task needs its condition set.
      File.WriteAllText(Folder + "\\Weekly.zrt", template.Replace("</Clause>", "</Clause><Clause LogicalOperator=\"loAnd\" UseAsParameter=\"true\" Element=\"CALLER\" Operator=\"equals\"><Values><Value>100</Value></Values></Clause>"));
      // Resync so that the store lists the new files before Stored and NewTask look them up.
      GD.Instance.ResyncReportDb();
      // Each test starts from a saved file with no tasks or FTP servers and email enabled; the
      // core built below reads this file.
      Config.Tasks.Clear();
      Config.FtpServers.Clear();
      Config.EnableEmail = true;
      GD.Instance.SaveSchedulerConfig();
      // Stored as the text "0"; the pause test compares against the strings "1" and "0".
      Registry.LocalMachine.CreateSubKey(PauseKey).SetValue("Paused", "0");
      // The core is created only after the save above, so it starts on the clean configuration.
      core = new SchedulerServiceCore(GlobalConstants.SchedulerConfig);
      // The service messages come through the thread that made the manager: the program has one UI
      // thread, while xunit may log in on another thread than the one running this test.
      if (GD.Instance.SchedulerService.InvokeRequired)
        typeof(GD).GetProperty("SchedulerService").SetValue(GD.Instance, new SchedulerServiceManager(SchedulerConfig.PipeName));
      // The log is cleared before connecting, so the wait below only succeeds on an entry sent to
      // this connection.
      GD.Instance.SchedulerService.ServiceLog.Clear();
      Assert.True(GD.Instance.SchedulerService.Connect());
      // The log history comes in through the UI thread, which a test pumps only when it waits.
      WaitUntil(() => GD.Instance.SchedulerService.ServiceLog.Any(e => e.Message == "Service started"));
    }

    public void Dispose()
    {
      // The window is closed before the services are stopped.
      scheduler?.Close();
      GD.Instance.SchedulerService.Stop();
      core.Stop();
      var key = Registry.LocalMachine.CreateSubKey(PauseKey);
      // A null saved value means "Paused" did not exist before; DeleteValue with false does not
      // throw if it is already missing.
      if (savedPause == null)
        key.DeleteValue("Paused", false);
      else
        key.SetValue("Paused", savedPause);
      // The renamed report in ARenamedReportKeepsItsTasks lies outside this folder, so that test
      // deletes it itself.
      Directory.Delete(Folder, true);
    }

    /// <summary>
    /// Reads a non-public instance field by name. GetField on the runtime type does not see private
    /// fields declared in base classes. A wrong name gives a NullReferenceException, and a wrong T
    /// gives an InvalidCastException.
    /// </summary>
    static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    /// <summary>
    /// Every descendant control, depth first, with each parent before its children; the root itself
    /// is not included.
    /// </summary>
    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    /// <summary>Clicks the button with that text; the steps answer the dialogs it opens.</summary>
    static void Click(Control root, string text, params Action<Form>[] steps) =>
      WithDialogs(All(root).OfType<Button>().Single(x => x.Text == text).PerformClick, steps);

    /// <summary>
    /// Selects the tab page with that caption. Pumping messages afterwards lets the selection
    /// change take effect before the page's controls are read.
    /// </summary>
    static TabPage Tab(Form form, string text)
    {
      TabPage page = All(form).OfType<TabPage>().Single(p => p.Text == text);
      ((TabControl)page.Parent).SelectedTab = page;
      Application.DoEvents();
      return page;
    }

    /// <summary>
    /// Searches only the direct drop-down items of the menu, not nested submenus.
    /// </summary>
    static ToolStripItem Item(ToolStripDropDownItem menu, string text) => menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == text);

    /// <summary>
    /// Polls up to 100 times with a 50 ms sleep, about 5 s, pumping messages each round so that
    /// UI-thread work can arrive. The final assert checks the condition once more, so a timeout
    /// fails the test.
    /// </summary>
    static void WaitUntil(Func<bool> condition)
    {
      for (int i = 0; i < 100 && !condition(); i++)
      {
        Application.DoEvents();
        Thread.Sleep(50);
      }
      Assert.True(condition());
    }

    /// <summary>
    /// Runs action while each modal dialog it opens, in turn, gets the next step. A step runs
    /// queued on the message loop, so it may itself open dialogs that the later steps answer. A
    /// failed step, or a dialog left open for 10 s, cancels the dialogs and fails the test.
    /// </summary>
    static void WithDialogs(System.Action action, params Action<Form>[] steps)
    {
      // Steps are used in order, one per newly seen modal dialog.
      var pending = new Queue<Action<Form>>(steps);
      // The last dialog a step was sent to. A form gets a new step only when it differs from this
      // one, so the same form can get another step once a different dialog has been answered in
      // between.
      Form answered = null;
      Exception failure = null;
      int idle = 0;
      // A Windows Forms timer ticks on the UI thread, and the modal message loop of a dialog shown
      // by action keeps pumping it while action is blocked.
      var timer = new Timer { Interval = 200 };
      timer.Tick += (s, e) =>
      {
        // The most recently opened modal, visible form is taken as the dialog on top.
        Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
        if (top == null)
          return;
        if (top != answered && pending.Count > 0)
        {
          answered = top;
          idle = 0;
          Action<Form> step = pending.Dequeue();
          // The step is posted to the dialog rather than run inside the tick. The tick returns at
          // once, and the timer keeps ticking while the step opens further dialogs.
          top.BeginInvoke((System.Action)(() =>
          {
            try { step(top); }
            catch (Exception ex) { failure = failure ?? ex; pending.Clear(); }
          }));
        }
        else if (++idle > 50 || failure != null)
        {
          failure = failure ?? new Exception("dialog left open: " + top.Text);
          // Setting DialogResult on a modal form closes it; this repeats on each tick until no
          // modal dialog remains.
          top.DialogResult = DialogResult.Cancel;
        }
      };
      timer.Start();
      // action returns only when the dialogs it opened have closed, and the timer is disposed even
      // if action throws.
      try { action(); }
      finally { timer.Dispose(); }
      if (failure != null)
        throw new Exception("dialog step failed", failure);
      // Any step left unused means the expected dialogs never appeared.
      Assert.Empty(pending);
    }

    static void Ok(Form f) => f.DialogResult = DialogResult.OK;

    /// <summary>
    /// Reads the configuration file from disk, so asserts see what the program saved and not the
    /// in-memory Config.
    /// </summary>
    static SchedulerConfig Saved() => SchedulerConfig.CreateFromFile(GlobalConstants.SchedulerConfig, TimeZoneInfo.Local, GD.Instance.Schema.AuxiliaryLists);

    /// <summary>
    /// Adds the task to the in-memory configuration only; it is not saved here. The report paths
    /// must already be in the store for their ids to be found.
    /// </summary>
    static Task NewTask(string name, params string[] reports)
    {
      var t = new Task(name, GD.Instance.AppSettings.TimeZoneWin, GD.Instance.Schema.AuxiliaryLists) { Connection = GD.Instance.GetCurrentMXConnection(), LocalStoragePath = Folder, Emails = "" };
      t.Reports.AddRange(reports.Select(r => new ReportConfig(GD.Instance.ReportsDb.GetIdByPath(r), r)));
      Config.Tasks.Add(t);
      return t;
    }

    /// <summary>
    /// Kept in the field so that Dispose can close the window even when the test fails.
    /// </summary>
    SchedulerMainForm OpenScheduler()
    {
      scheduler = new SchedulerMainForm();
      scheduler.Show();
      Application.DoEvents();
      return scheduler;
    }

    [Fact]
    public void ScheduleMenuAddsAReportToANewTaskAndToAnExistingOneAndRemovesIt()
    {
      // A detached menu item; GenerateScheduleMenu fills its drop-down with entries for the given
      // reports.
      var menu = new ToolStripMenuItem();
      SchedulerUtils.GenerateScheduleMenu(menu, new[] { Daily });
      // The one dialog is the new task's editor; local folder and PDF are checked before OK, and
      // the task is expected to be named "Task - 1".
      WithDialogs(() => Item(menu, "Add to new task...").PerformClick(), f =>
      {
        Get<CheckBox>(f, "chbLocalFolder").Checked = true;
        Get<CheckBox>(f, "chbPDF").Checked = true;
        Get<Button>(f, "btnOK").PerformClick();
      });
      Task task = Saved().Tasks.Single();
      Assert.Equal("Task - 1", task.Name);
      Assert.Equal(new[] { Daily }, task.Reports.Select(r => r.ReportPath));

      // Monthly belongs to no task, so the remove entry is absent. DropDownItems[0] is the only
      // existing task.
      SchedulerUtils.GenerateScheduleMenu(menu, new[] { Monthly });
      Assert.DoesNotContain(menu.DropDownItems.Cast<ToolStripItem>(), i => i.Text == "Remove from task");
      WithDialogs(() => ((ToolStripDropDownItem)Item(menu, "Add to existing task")).DropDownItems[0].PerformClick(),
        f => Get<Button>(f, "btnOK").PerformClick());
      Assert.Equal(new[] { Daily, Monthly }, Saved().Tasks.Single().Reports.Select(r => r.ReportPath));

      // Daily's task already holds it, so only removal is offered.
      SchedulerUtils.GenerateScheduleMenu(menu, new[] { Daily });
      Assert.DoesNotContain(menu.DropDownItems.Cast<ToolStripItem>(), i => i.Text == "Add to existing task");
      // No steps are given: a dialog opened here would be cancelled after about 10 s and fail the
      // test.
      WithDialogs(((ToolStripDropDownItem)Item(menu, "Remove from task")).DropDownItems[0].PerformClick);
      Assert.Equal(new[] { Monthly }, Saved().Tasks.Single().Reports.Select(r => r.ReportPath));
    }

    [Fact]
    public void TaskEditorSavesTriggerConditionsDeliveryAndFormatsAndRefusesABadEmailAddress()
    {
      // The five steps answer, in order: the editor; the report picker that btnAddReport opens;
      // the conditions dialog; the message box that OK raises for the bad address; and then the
      // editor again.
      NewTask("Calls", Daily);
      Form editor = null;
      var form = OpenScheduler();
      Get<ListView>(form, "lvTasks").Items[0].Selected = true;
      Click(form, "Edit...",
        f =>
        {
          editor = f;
          Get<ComboBox>(f, "cbTriggerPeriodicity").SelectedItem = TriggerPeriodicity.Weekly.GetDescription();
          Get<ComboBox>(f, "cbTriggerDay").SelectedItem = DayOfWeek.Monday;
          Get<CheckBox>(f, "chbExcel2007").Checked = true;
          Get<CheckBox>(f, "chbEmail").Checked = true;
          Get<TextBox>(f, "tbEmail").Text = "not an address";
          Get<Button>(f, "btnAddReport").PerformClick();
          var reports = Get<ListView>(f, "lvReports");
          // The added Weekly report needs its parameter condition set, so its row reports that the
          // conditions are missing until the conditions dialog is confirmed.
          Assert.Equal("Conditions not set", reports.Items[1].SubItems[1].Text);
          reports.Items[1].Selected = true;
          Get<Button>(f, "btnSetConditions").PerformClick();
          Assert.Equal("OK", reports.Items[1].SubItems[1].Text);
          Get<Button>(f, "btnOK").PerformClick();
        },
        f =>
        {
          var list = Get<CheckedListBox>(f, "lbReports");
          // FindIndex returns -1 if Weekly is not listed, and SetItemChecked then throws.
          list.SetItemChecked(list.Items.Cast<ReportItem>().ToList().FindIndex(i => i.Path == Weekly), true);
          Ok(f);
        },
        Ok,
        f =>
        {
          // The bad address is refused with a box captioned like the editor, and the editor stays
          // open.
          Assert.Equal("Task Editor", f.Text);
          Ok(f);
        },
        f =>
        {
          // The editor comes back on top after the message box and gets the fifth step, because
          // the last answered form was the box.
          Assert.Same(editor, f);
          Get<TextBox>(f, "tbEmail").Text = "a@example.com; b@example.com";
          Get<Button>(f, "btnOK").PerformClick();
        });
      Task task = Saved().Tasks.Single();
      Assert.Equal(TriggerPeriodicity.Weekly, task.TriggerPeriodicity);
      Assert.Equal(DayOfWeek.Monday, task.DayOfWeek);
      // No date filter is chosen in the editor; the test expects last week to go with the weekly
      // trigger.
      Assert.Equal(RelativeDate.LastWeek, task.ReportDateFilter);
      // The addresses are stored with ", " between them although "; " was typed.
      Assert.Equal("a@example.com, b@example.com", task.Emails);
      Assert.Equal(Folder, task.LocalStoragePath);
      Assert.Equal(new[] { "Excel2007", "Html" }, task.OutputFormats.Select(f => f.ToString()));
      Assert.Equal("CALLER", task.Reports.Single(r => r.ReportPath == Weekly).Conditions.Single().ElementName);
    }

    [Fact]
    public void SchedulerWindowPausesAndContinuesTheService()
    {
      var form = OpenScheduler();
      // The log history arrives first: a click while it is being handed over waits for it.
      var log = Get<ListView>(form, "lvLog");
      WaitUntil(() => log.Items.Count > 0);
      Tab(form, "Service");
      // The label is found by the start of its text, so the same control is read again after each
      // click.
      var status = All(form).OfType<Label>().Single(l => l.Text.StartsWith("Service status"));
      Assert.Equal("Service status: Running", status.Text);

      Click(form, "Pause");
      Assert.Equal("Service status: Paused", status.Text);
      // The window writes the pause state to the registry as "1", and writes "0" back on Continue.
      Assert.Equal("1", Registry.LocalMachine.OpenSubKey(PauseKey).GetValue("Paused"));

      Click(form, "Continue");
      Assert.Equal("Service status: Running", status.Text);
      Assert.Equal("0", Registry.LocalMachine.OpenSubKey(PauseKey).GetValue("Paused"));
    }

    [Fact]
    public void RunNowRunsTheTaskAndItsLogShowsLive()
    {
      // The task has no reports, so the run is expected to log that nothing was generated.
      NewTask("Nothing to report");
      var form = OpenScheduler();
      var log = Get<ListView>(form, "lvLog");
      // The third column of a log row holds the message text.
      Func<string, bool> logged = text => log.Items.Cast<ListViewItem>().Any(i => i.SubItems[2].Text == text);
      WaitUntil(() => logged("Service started"));

      Get<ListView>(form, "lvTasks").Items[0].Selected = true;
      Click(form, "Run now");
      WaitUntil(() => logged("Nothing to report: No reports were generated"));
    }

    [Fact]
    public void AnFtpServerInUseIsNotDeleted()
    {
      Config.FtpServers.Add(new FtpServerSettings { Id = 1, Host = "used.example.com" });
      Config.FtpServers.Add(new FtpServerSettings { Id = 2, Host = "spare.example.com" });
      // Only the first server is used by a task; the second is spare.
      NewTask("Upload", Daily).FtpServer = Config.FtpServers[0];
      var form = OpenScheduler();
      TabPage page = Tab(form, "FTP Servers");
      var list = page.Controls.OfType<ListBox>().Single();
      list.SelectedIndex = 0;
      // Deleting the server in use opens a dialog, which OK answers; the server is expected to
      // stay. Deleting the spare one opens no dialog.
      Click(page, "Delete", Ok);
      list.SelectedIndex = 1;
      Click(page, "Delete");
      Assert.Equal(new[] { "used.example.com" }, Saved().FtpServers.Select(f => f.Host));
    }

    [Fact]
    public void ARenamedReportKeepsItsTasks()
    {
      // Without a licence the report manager lists only the reports folder itself and the free folders.
      File.WriteAllText(GlobalConstants.RootReportsPath + "\\SchedulerUiTests-Calls.frx", "<Report/>");
      using (var main = new MainForm())
      {
        main.Show();
        Application.DoEvents();
        // The report manager is expected to be open as an MDI child of the main window.
        var manager = main.MdiChildren.OfType<ReportManagerForm>().Single();
        var tree = Get<Cyronex.UI.ZTreeView>(manager, "tvTemplates");
        TreeNode node = tree.GetNodeByFullPath("Reports\\SchedulerUiTests-Calls", tree.Nodes);
        // Scheduled with the path the report manager's schedule menu passes.
        NewTask("Custom", ReportNodeInfo.GetFullPath(node));
        tree.SelectedNode = node;
        tree.SelectedNodes = new List<TreeNode> { node };
        // The private label-edit handler is called directly with the new name. GetMethod returns
        // null, and Invoke then fails, if the handler is renamed.
        manager.GetType().GetMethod("tvTemplates_AfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance)
          .Invoke(manager, new object[] { tree, new NodeLabelEditEventArgs(node, "SchedulerUiTests-Renamed") });
        main.Close();
      }
      // The task's report path is expected to follow the rename on disk.
      string path = Saved().Tasks.Single().Reports.Single().ReportPath;
      Assert.EndsWith("SchedulerUiTests-Renamed.frx", path);
      Assert.True(File.Exists(path));
      // The renamed file lies outside the test folder, so Dispose would not remove it.
      File.Delete(path);
    }
  }
}
