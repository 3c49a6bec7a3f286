/*
 * Drives the main window and its report manager after a login to the test database whose licence
 * check fails, so only the free report folders are shown. The static constructor logs in once for
 * all tests. Each test rebuilds a scratch MXAdmin folder, opens a new MainForm, and calls the
 * manager's private handlers through reflection. Timers answer the modal dialogs those handlers
 * open. Dispose closes the window and deletes the folder again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cyronex.UI;
using Cyronex.UI.Dialogs.MessageBoxEx;
using MXreport.Types;
using Xunit;

namespace MXreport.Tests
{
  /// <summary>
  /// The main window and its report manager, in the state after a login to the test database (the
  /// MX stand-in refuses the licence, so the tree lists only the free folders and their .frx).
  /// </summary>
  public class MainFormTests : IDisposable
  {
    // Without a licence the tree lists only the folders named Reports or MXAdmin.
    static readonly string Folder = GlobalConstants.RootReportsPath + "\\MXAdmin";
    /// <summary>
    /// Set anew for each test by the constructor and closed in Dispose.
    /// </summary>
    readonly MainForm main;
    readonly ReportManagerForm manager;
    readonly ZTreeView tree;

    static MainFormTests()
    {
      // The installer creates the program's data folder with its Reports folder.
      Directory.CreateDirectory(GlobalConstants.RootReportsPath);
      // Logged in as a command-line run is (without the one-time code); the MX stand-in then
      // refuses the licence at the end of the login.
      GD.Instance.ConnectionManager.skipMFA = true;
      // With skipMFA set no one-time-code dialog opens, so this static login needs no answerer.
      GD.Instance.ConnectionManager.Connect(new MXConnection
      {
        MXAddress = TestDb.Host, UseExternalArchive = true, MySqlHost = TestDb.Host, MySqlPort = TestDb.Port,
        MySqlUser = TestDb.User, MySqlPassword = TestDb.Password, MySqlDb = TestDb.Database
      });
      // Loads the program's data, which the tests then use through GD.Instance.
      GD.Instance.LoadData();
      // The main window's re-check, for a login that stopped before the licence step.
      GD.Instance.ConnectionManager.VerifyLicense();
    }

    public MainFormTests()
    {
      if (Directory.Exists(Folder))
        Directory.Delete(Folder, true);
      // Creates a nested MXAdmin folder, which Node("\\MXAdmin") finds inside the scratch folder.
      Directory.CreateDirectory(Folder + "\\MXAdmin");
      // Only Calls.frx is expected in the tree; the .zrt template and the Licensed folder stay
      // hidden without a licence.
      File.WriteAllText(Folder + "\\Calls.frx", "<Report/>");
      File.WriteAllText(Folder + "\\Template.zrt", "<Template/>");
      Directory.CreateDirectory(Folder + "\\Licensed");
      main = new MainForm();
      main.Show();
      // Lets the window's load handlers run, so the docked ReportManagerForm exists before it is
      // looked up.
      Application.DoEvents();
      manager = main.MdiChildren.OfType<ReportManagerForm>().Single();
      // tvTemplates is private, so it is read through reflection.
      tree = Get<ZTreeView>(manager, "tvTemplates");
    }

    public void Dispose()
    {
      main.Close();
      main.Dispose();
      Directory.Delete(Folder, true);
    }

    /// <summary>
    /// Reads a private instance field; it throws if the field is missing or has another type.
    /// </summary>
    static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    /// <summary>
    /// Invokes a private instance method, as the window's menus and events would.
    /// </summary>
    static void Call(object o, string method, params object[] args) =>
      o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

    /// <summary>
    /// The path is relative to the scratch folder, so Node("") is that folder's own node; it gives
    /// null when no node has that path.
    /// </summary>
    TreeNode Node(string path) => tree.GetNodeByFullPath("Reports\\MXAdmin" + path, tree.Nodes);

    /// <summary>Runs action while every modal dialog it opens is answered with OK (or by answer, where it returns true).</summary>
    static void AnsweringOk(System.Action action, Func<Form, bool> answer = null)
    {
      // Ticks every 50 ms while the action's modal dialogs pump messages, so dialogs opened one
      // after another each get answered.
      var timer = new Timer { Interval = 50 };
      timer.Tick += (s, e) =>
      {
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
        {
          // The answer callback handles a dialog by returning true; otherwise the dialog is closed
          // with OK.
          if (answer == null || !answer(f))
            f.DialogResult = DialogResult.OK;
        }
      };
      timer.Start();
      // The timer is disposed even if the action throws, so it cannot answer dialogs of later
      // tests.
      try { action(); }
      finally { timer.Dispose(); }
    }

    void Select(TreeNode node)
    {
      tree.SelectedNode = node;
      // Sets both the single and the multiple selection, keeping them the same node.
      tree.SelectedNodes = new List<TreeNode> { node };
    }

    [Fact]
    public void TheMainWindowOpensWithTheReportManagerDockedAndTheFreeReportsOnly()
    {
      Assert.Equal("Reports", tree.Nodes.Cast<TreeNode>().Single().Text);
      Assert.NotNull(Node("\\Calls"));
      Assert.Null(Node("\\Template"));
      Assert.Null(Node("\\Licensed"));
      // The status bar shows the licence refusal with the caption the connection manager reports.
      Assert.True(Get<ToolStripStatusLabel>(main, "tsslLicenseNotValid").Available);
      Assert.Equal(GD.Instance.ConnectionManager.LicenseValidationCaption, Get<ToolStripStatusLabel>(main, "tsslLicenseNotValid").Text);
    }

    [Fact]
    public void RenameMovesTheFileAndTheReportStoreEntry()
    {
      Select(Node("\\Calls"));
      string oldPath = ReportNodeInfo.GetFullPath(Node("\\Calls"));
      // Raises the label edit as if the user had typed the new name.
      Call(manager, "tvTemplates_AfterLabelEdit", tree, new NodeLabelEditEventArgs(Node("\\Calls"), "Renamed"));

      Assert.False(File.Exists(Folder + "\\Calls.frx"));
      Assert.True(File.Exists(Folder + "\\Renamed.frx"));
      // The report store no longer holds an entry under the old path.
      Assert.DoesNotContain(GD.Instance.ReportsDb, i => i.Path == oldPath);
    }

    [Fact]
    public void RemoveDeletesTheSelectedReportAfterConfirmation()
    {
      Select(Node("\\Calls"));
      // The delete confirmation is answered with OK.
      AnsweringOk(() => Call(manager, "actRemove_Execute", manager, EventArgs.Empty));

      Assert.False(File.Exists(Folder + "\\Calls.frx"));
      Assert.Null(Node("\\Calls"));
    }

    [Fact]
    public void AddFolderCreatesTheFolderBesideTheSelectedOne()
    {
      Select(Node("\\MXAdmin"));
      AnsweringOk(() => Call(manager, "actAddFolder_Execute", manager, EventArgs.Empty));

      // With the nested MXAdmin selected, the new folder is created inside it.
      Assert.True(Directory.Exists(Folder + "\\MXAdmin\\New Folder"));
      Assert.NotNull(Node("\\MXAdmin\\New Folder"));
    }

    void Drop(TreeNode report, TreeNode target)
    {
      // A screen point just inside the target node's bounds, so the handler resolves the drop onto
      // that node.
      var at = tree.PointToScreen(new System.Drawing.Point(target.Bounds.X + 2, target.Bounds.Y + 2));
      // The drag data is a list of tree nodes, the form the handler receives when nodes are
      // dragged.
      var data = new DataObject(new List<TreeNode> { report });
      Call(manager, "tvTemplates_DragDrop", tree, new DragEventArgs(data, 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move));
    }

    [Fact]
    public void DroppingAReportOnAFolderMovesIt()
    {
      TreeNode report = Node("\\Calls"), target = Node("\\MXAdmin");
      Drop(report, target);

      Assert.True(File.Exists(Folder + "\\MXAdmin\\Calls.frx"));
      Assert.Same(target, report.Parent);
    }

    [Fact]
    public void ADroppedFolderReplacesAFullOneOfItsNameButNeverItselfOrAFolderHoldingIt()
    {
      // Folder\Reports and Folder\MXAdmin\Reports\MXAdmin both exist, so a drop can meet a folder
      // of the same name.
      File.WriteAllText(Directory.CreateDirectory(Folder + "\\Reports").FullName + "\\New.frx", "<Report/>");
      File.WriteAllText(Directory.CreateDirectory(Folder + "\\MXAdmin\\Reports\\MXAdmin").FullName + "\\Old.frx", "<Report/>");
      // Reloads the tree so the folders just made on disk get their nodes.
      manager.LoadTemplateList();
      Func<Form, bool> yes = f =>
      {
        // Clicks a "Yes!" button anywhere in the dialog's controls, if there is one; returning
        // true stops AnsweringOk from pressing OK.
        var button = EditorTests.All(f).OfType<Button>().FirstOrDefault(b => b.Text == "Yes!");
        button?.PerformClick();
        return button != null;
      };

      // Onto itself and onto the folder it is in, nothing moves and nothing is asked.
      Drop(Node("\\Reports"), Node("\\Reports"));
      // Node("") is the scratch folder, which already holds Reports, so nothing moves.
      Drop(Node("\\Reports"), Node(""));
      Assert.True(File.Exists(Folder + "\\Reports\\New.frx"));
      // The folder that holds the dragged one is not deleted to make room for it.
      AnsweringOk(() => Drop(Node("\\MXAdmin\\Reports\\MXAdmin"), Node("")), yes);
      Assert.True(File.Exists(Folder + "\\MXAdmin\\Reports\\MXAdmin\\Old.frx"));

      // Folder\MXAdmin already has a Reports folder; after "Yes!" that folder, nested MXAdmin
      // included, is replaced by the dragged one.
      AnsweringOk(() => Drop(Node("\\Reports"), Node("\\MXAdmin")), yes);
      Assert.True(File.Exists(Folder + "\\MXAdmin\\Reports\\New.frx"));
      Assert.False(Directory.Exists(Folder + "\\MXAdmin\\Reports\\MXAdmin"));
      Assert.False(Directory.Exists(Folder + "\\Reports"));
    }

    [Fact]
    public void AfterARenameAndAMoveTheReportStoreKeepsTheIdUnderTheNewPath()
    {
      // Takes the id stored for the original full path before the rename and the move.
      Guid id = GD.Instance.ReportsDb.GetIdByPath(Path.GetFullPath(Folder + "\\Calls.frx"));
      Select(Node("\\Calls"));
      Call(manager, "tvTemplates_AfterLabelEdit", tree, new NodeLabelEditEventArgs(Node("\\Calls"), "Renamed"));
      Drop(Node("\\Renamed"), Node("\\MXAdmin"));
      // Resyncs the report store so it matches the files now on disk.
      GD.Instance.ResyncReportDb();

      Assert.NotEqual(Guid.Empty, id);
      // The same id now maps to the renamed file in its new folder.
      Assert.Equal(Path.GetFullPath(Folder + "\\MXAdmin\\Renamed.frx"), ReportDb.GetPathById_(id));
    }

    [Fact]
    public void ExportedPackageImportsBackAfterTheOverwriteQuestion()
    {
      string package = Path.Combine(Path.GetTempPath(), "MainFormTests.mxrp");
      // Deletes any package from an earlier run before the export.
      File.Delete(package);
      Select(Node("\\Calls"));
      // The save dialog gets the package path; any other dialog is closed with OK.
      AnsweringOk(() => Call(manager, "actExport_Execute", manager, EventArgs.Empty), f => SetFileName(f, package));
      // Changes the report after the export, so the import is seen restoring the exported content.
      File.WriteAllText(Folder + "\\Calls.frx", "changed");

      // The import's open dialog gets the package path; the overwrite question gets OK.
      AnsweringOk(() => Call(manager, "actImport_Execute", manager, EventArgs.Empty), f => SetFileName(f, package));

      Assert.Equal("<Report/>", File.ReadAllText(Folder + "\\Calls.frx"));
      Assert.NotNull(Node("\\Calls"));
      File.Delete(package);
    }

    /// <summary>Types path into a file dialog and presses its Open/Save button.</summary>
    static bool SetFileName(Form dialog, string path)
    {
      // Only the file dialog has an editable drop-down combo box; a question box has none.
      var box = dialog.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
      if (box == null)
        return false;
      box.Text = path;
      ((Button)dialog.AcceptButton).PerformClick();
      return true;
    }

    [Fact]
    public void RunningAReportFromTheManagerShowsItsPreview()
    {
      // Copies a report shipped beside the test binaries into the scratch folder.
      File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "MXAdmin", "Presence by User.frx"), Folder + "\\Presence by User.frx");
      manager.LoadTemplateList("Presence by User");
      // Every dialog opened by the run is confirmed through its accept button.
      AnsweringOk(() => Call(manager, "actRunReport_Execute", manager, EventArgs.Empty), f => { ((Button)f.AcceptButton).PerformClick(); return true; });

      // The run opens exactly one preview as an MDI child of the main window.
      var preview = main.MdiChildren.OfType<Cyronex.UI.Preview.PreviewForm>().Single();
      Assert.Equal("Presence by User", preview.Text);
      Assert.NotEmpty(preview.PreviewControl.Report.PreparedPages);
    }

    [Fact]
    public void TheChosenTimeZoneIsStored()
    {
      var menu = Get<ContextMenuStrip>(main, "cmsTimeZone");
      var gmt = menu.Items.Cast<ToolStripMenuItem>().Single(i => i.Text == "GMT");
      // The setting lives in the shared GD.Instance, so it is restored afterwards for the other
      // tests.
      string before = GD.Instance.AppSettings.TimeZone;
      try
      {
        // Choosing the menu item stores the time zone, checks the item and shows the zone on the
        // drop-down button.
        gmt.PerformClick();

        Assert.Equal("GMT", GD.Instance.AppSettings.TimeZone);
        Assert.True(gmt.Checked);
        Assert.Equal("GMT", Get<ToolStripDropDownButton>(main, "tsddTimeZone").Text);
      }
      finally
      {
        GD.Instance.AppSettings.TimeZone = before;
      }
    }
  }
}
