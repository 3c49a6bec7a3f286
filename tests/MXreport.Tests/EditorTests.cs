/*
 * Opens the template editor on a .zrt written to a fresh folder under the reports root, and drives
 * it the way a user would. The form's private controls and actions are fetched by field name
 * through reflection. Control events are raised by invoking their protected On... methods. Modal
 * dialogs are answered from a WinForms timer whose ticks run inside the dialog's own message loop.
 * The static constructor logs in and loads the program data once. Each test constructor then
 * reloads the agent list, rewrites the template and shows the editor in a dock on a host form, and
 * Dispose closes it all. The tests check both the template object and what the controls display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cyronex.UI.Docking;
using Cyronex.UI.Preview;
using MXreport.Controls;
using MXreport.ReportDataView;
using MXreport.TemplateElements;
using MXreport.Types;
using MXreport.UI.ValueEditors;
using MXreport.ValueEditors;
using Xunit;

namespace MXreport.Tests
{
  /// <summary>
  /// The template editor as the report manager opens it (a .zrt loaded into an EditReportForm shown
  /// in the main window's dock), driven through its controls and actions, after a login to the test
  /// database. It loads the program's data (GD.LoadData), so it runs with the program-state tests.
  /// </summary>
  [Collection(ProgramStateCollection.Name)]
  public class EditorTests : IDisposable
  {
    // Calls by direction with caller and talk time; the report period is still to be given, so
    // opening the editor shows the columns and leaves the refresh pending.
    const string Xml = @"<Template ReportViews='Summary, DetailCollapsed' PageOrientation='Landscape' ShowPageNumbers='true'
        UseDefaultPageSettings='true' Title='Calls' ReportType='CDR'>
      <Columns>
        <Column Name='DIRECTION' Grouped='true' ShowHeader='true' ShowFooter='true' />
        <Column Name='CALLER' Footer='Label' />
        <Column Name='DURATION' Footer='Sum' />
      </Columns>
      <Chart Type='None' />
      <Conditions><Group Name='A' LogicalOperator='loNone'><Clauses>
        <Clause LogicalOperator='loNone' UseAsParameter='true' Element='GLOBAL_DATE_SPAN' Operator='relativeDate'><Values /></Clause>
      </Clauses><ChildGroups /></Group></Conditions>
    </Template>";

    /// <summary>
    /// Every test's files live in this folder, which each constructor deletes and recreates.
    /// </summary>
    static readonly string Folder = Path.Combine(GlobalConstants.RootReportsPath, "Editor tests");
    readonly string path = Path.Combine(Folder, "Calls.zrt");
    readonly Form host = new Form { Size = new Size(1200, 800) };
    readonly EditReportForm editor = new EditReportForm();

    static EditorTests()
    {
      // Runs once for the test class. The login has to come before LoadData, which reads through
      // that connection.
      TestDb.LogInToMxStandIn();
      Directory.CreateDirectory(GlobalConstants.RootReportsPath);
      GD.Instance.LoadData();
    }

    public EditorTests()
    {
      // The agents' lookup list as the clause editor's background read leaves it: under Mono that
      // read reports back only to the process's first UI thread, which a test need not run on.
      // Filled for each test: other tests of the collection load the program's data anew.
      var agents = GD.Instance.Schema.AuxiliaryLists.FindDirectoryByName("agent");
      // The list is locked while its table is swapped for a new one. That table is filled by
      // running the list's own SQL directly against the test database.
      agents.Lock();
      agents.Table = new System.Data.DataTable();
      new MySql.Data.MySqlClient.MySqlDataAdapter(agents.Sql, TestDb.ConnectionString).Fill(agents.Table);
      agents.Unlock();
      // Deleting first drops anything an earlier test saved, such as the Save As copy, so each
      // test starts with only Calls.zrt.
      if (Directory.Exists(Folder))
        Directory.Delete(Folder, true);
      Directory.CreateDirectory(Folder);
      File.WriteAllText(path, Xml);
      var dock = new DockPanel { Dock = DockStyle.Fill };
      host.Controls.Add(dock);
      host.Show();
      // The template is set before Show. DoEvents then lets the form's loading and layout run
      // before the test touches any control.
      editor.Template = ReportTemplate.CreateFromFile(path, GD.Instance.Schema);
      editor.Show(dock);
      Application.DoEvents();
    }

    public void Dispose()
    {
      foreach (Form f in host.MdiChildren)
        f.Dispose();
      host.Dispose();
    }

    ReportTemplate Template => editor.Template;
    /// <summary>
    /// Reads a private field of the editor, or of another EditReportForm when one is given. If the
    /// field name is wrong, GetField returns null and the call throws.
    /// </summary>
    T Get<T>(string field, EditReportForm form = null) => (T)typeof(EditReportForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form ?? editor);
    void Do(string action) => Get<Cyronex.UI.Actions.Action>(action).DoExecute();
    /// <summary>
    /// Looks the method up by name and by the exact type of the event args, which picks one
    /// overload. The event is raised without any real input.
    /// </summary>
    static void Raise(Control c, string method, EventArgs e) =>
      c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
    /// <summary>
    /// Yields every descendant depth-first, each control before its children. The root control
    /// itself is not included.
    /// </summary>
    internal static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
    Element Element(string name) => Template.ReportType.FindElementByName(name);

    /// <summary>Has the next modal dialog of type <typeparamref name="T"/> answered by <paramref name="answer"/>, within <paramref name="run"/>.</summary>
    static void Answer<T>(Action run, Action<T> answer) where T : Form
    {
      // ShowDialog keeps pumping messages, so the timer's ticks still run while run() is blocked
      // in the dialog. The handler stops the timer on the first modal T it finds, so answer runs
      // once. If answer leaves no DialogResult, Cancel closes the dialog so that run() can return.
      var timer = new Timer { Interval = 50 };
      timer.Tick += (s, e) =>
      {
        T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Modal);
        if (form == null) return;
        timer.Stop();
        answer(form);
        if (form.DialogResult == DialogResult.None) form.DialogResult = DialogResult.Cancel;
      };
      timer.Start();
      // Disposing the timer in finally also stops one that never found a dialog.
      try { run(); } finally { timer.Dispose(); }
    }

    /// <summary>Drags the elements from the field list onto the conditions, as new clauses.</summary>
    void DropOnConditions(params string[] elements)
    {
      var list = elements.Select(Element).ToList();
      // The data object wraps the Element list the way the field list's drag does. The drop is
      // raised on the condition editor with Move as both the allowed and the chosen effect.
      Raise(Get<ConditionEditor>("lbConditions"), "OnDragDrop", new DragEventArgs(new DataObject(list), 0, -1, -1, DragDropEffects.Move, DragDropEffects.Move));
    }

    /// <summary>Edits the clause in the clause editor: the operator, then the value in its editor.</summary>
    void EditClause<TEditor>(ConditionClause clause, string op, Action<TEditor> setValue) where TEditor : Control
    {
      var conditions = Get<ConditionEditor>("lbConditions");
      // Only this clause is left selected, so actEditClause opens it and not some other clause.
      conditions.ClearSelected();
      conditions.SelectedItem = clause;
      Answer<ValueEditorForm>(() => Do("actEditClause"), form =>
      {
        var panel = All(form).OfType<ClausePanel>().Single();
        // The operator combo is the one listing ElementTypeOperator items. The value editor is
        // looked up only after the operator is chosen, because the theory rows expect a different
        // editor per operator, for example NumericUpDown for CALLID greater but
        // TextItemsCollection for CALLID oneOf.
        var operators = panel.Controls.OfType<ComboBox>().Single(c => c.Items.OfType<ElementTypeOperator>().Any());
        operators.SelectedItem = operators.Items.OfType<ElementTypeOperator>().Single(o => o.Name == op);
        // The match is on the exact type, so a subclass of TEditor does not count and Single needs
        // exactly one such control.
        setValue((TEditor)panel.Controls.Cast<Control>().Single(c => c.GetType() == typeof(TEditor)));
        // The accept button commits the clause. It also sets a DialogResult, so Answer does not
        // cancel the dialog afterwards.
        form.AcceptButton.PerformClick();
      });
    }

    /// <summary>
    /// Flattens a group's own clauses followed by those of its child groups, recursively.
    /// </summary>
    static IEnumerable<ConditionClause> Clauses(ConditionClauseGroupCollection groups) => groups.SelectMany(g => g.Clauses.Concat(Clauses(g.Children)));
    static string[] Columns(ReportColumnCollection columns) => columns.Select(c => c.Element.Name).ToArray();

    [Fact]
    public void ColumnsAreAddedMovedAndRemovedInTheDataView()
    {
      var fields = Get<TreeView>("tvElements");
      var data = Get<ReportDataView.ReportDataView>("tvData");
      // The field tree's second level holds the Element nodes, and RECIPIENT is picked from there.
      fields.SelectedNode = fields.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => (n.Tag as Element)?.Name == "RECIPIENT");
      Get<Button>("btnAddFields").PerformClick();
      // The added field goes after the template's plain columns. The grouped DIRECTION column is
      // not listed.
      Assert.Equal(new[] { "CALLER", "DURATION", "RECIPIENT" }, Columns(Template.PlainColumns));
      Assert.Equal(new[] { "Caller number", "Talk time", "Recipient number" }, data.Columns.Select(c => c.Header));

      // The last header dragged before the first.
      int y = data.ColumnHeaderHeight / 2;
      Raise(data, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, data.GetColumnX(data.Columns[2]) + 5, y, 0));
      Raise(data, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 2, y, 0));
      Raise(data, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 2, y, 0));
      Assert.Equal(new[] { "RECIPIENT", "CALLER", "DURATION" }, Columns(Template.PlainColumns));

      // A header click opens the column's properties; its Remove Column link drops the column.
      Raise(data, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, data.GetColumnX(data.Columns[1]) + 5, y, 0));
      Raise(data, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, data.GetColumnX(data.Columns[1]) + 5, y, 0));
      var window = Application.OpenForms.OfType<ColumnPropertiesWindow>().Single();
      Assert.Equal("CALLER", window.ReportColumn.Element.Name);
      var remove = All(window).OfType<LinkLabel>().Single(l => l.Text == "Remove Column");
      Raise(remove, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(remove.Links[0]));
      Assert.Equal(new[] { "RECIPIENT", "DURATION" }, Columns(Template.PlainColumns));
      Assert.Equal(new[] { "Recipient number", "Talk time" }, data.Columns.Select(c => c.Header));
      // Any column change enables Save.
      Assert.True(Get<Cyronex.UI.Actions.Action>("actSave").Enabled);
    }

    [Fact]
    public void AFieldIsAddedToATemplateWithItsPeriodButNoGrouping()
    {
      // A call-centre template without the grand total: with nothing grouped, opening it asks for a
      // grouping instead of loading.
      string iccPath = Path.Combine(Folder, "Call centre.parent_zrt");
      File.WriteAllText(iccPath, @"<Template ReportViews='Summary' UseDefaultPageSettings='true' Title='Call centre' ReportType='ICC'>
        <Columns /><Chart Type='None' /><ShowGrandTotal>false</ShowGrandTotal>
        <Conditions><Group Name='A' LogicalOperator='loNone'><Clauses>
          <Clause LogicalOperator='loNone' UseAsParameter='true' Element='GLOBAL_DATE_SPAN' Operator='relativeDate'><Values><Value>Yesterday</Value></Values></Clause>
        </Clauses><ChildGroups /></Group></Conditions></Template>");
      // Answer<Form> with an empty answer catches the modal that Show raises, which is the
      // grouping prompt, and cancels it.
      var other = new EditReportForm { Template = ReportTemplate.CreateFromFile(iccPath, GD.Instance.Schema) };
      Answer<Form>(() => { other.Show(host.Controls.OfType<DockPanel>().Single()); Application.DoEvents(); }, f => { });

      var fields = Get<TreeView>("tvElements", other);
      // The field can still be added even though the template never loaded.
      fields.SelectedNode = fields.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => (n.Tag as Element)?.Name == "CALLBACK_REQUESTS");
      Get<Button>("btnAddFields", other).PerformClick();
      Assert.Equal(new[] { "CALLBACK_REQUESTS" }, Columns(other.Template.PlainColumns));
    }

    [Fact]
    public void AColumnTitleEditedInItsPropertiesWindowGoesToTheHeaderAndTheTemplate()
    {
      var data = Get<ReportDataView.ReportDataView>("tvData");
      // The point is five pixels into the first header, both across and down.
      int x = data.GetColumnX(data.Columns[0]) + 5;
      Raise(data, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0));
      Raise(data, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0));
      var window = Application.OpenForms.OfType<ColumnPropertiesWindow>().Single();
      // The title goes into the text box of the title property. The OK link then applies it and
      // closes the window.
      All(window).OfType<EditTitleProperty>().Single().Controls.OfType<TextBox>().Single().Text = "Number";
      var ok = All(window).OfType<LinkLabel>().Single(l => l.Text == "OK");
      Raise(ok, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(ok.Links[0]));

      Assert.Equal("Number", Template.PlainColumns[0].DisplayName);
      Assert.Equal("Number", data.Columns[0].Header);
      Assert.Empty(Application.OpenForms.OfType<ColumnPropertiesWindow>());
    }

    /// <summary>
    /// Each row holds the element, the operator, a setter for the value editor, the editor's type,
    /// and the clause values joined by spaces. For example, DURATION between one and five minutes
    /// stores two time-only values, which join as "00:01:00 00:05:00", while START_TIME values keep
    /// the date in ISO form.
    /// </summary>
    public static IEnumerable<object[]> ValueEditors => new[]
    {
      Editor<TextItemsCollection>("CALLER", "oneOf", c => c.Text = "101, 102", "101, 102"),
      Editor<TextItemsCollection>("CALLID", "oneOf", c => c.Text = "1001,1003", "1001,1003"),
      Editor<NumericUpDown>("CALLID", "greater", c => c.Value = 1001, "1001"),
      Editor<Control>("CALLID", "between", c => { }, ""),
      Editor<DateTimePickerInterval>("DURATION", "between", c => { c.StartDateTime = new DateTime(2024, 1, 1, 0, 1, 0); c.EndDateTime = new DateTime(2024, 1, 1, 0, 5, 0); }, "00:01:00 00:05:00"),
      Editor<DateTimePicker>("START_TIME", "equals", c => c.Value = new DateTime(2024, 3, 1), "2024-03-01T00:00:00"),
      Editor<DateTimePicker>("DURATION", "greater", c => c.Value = new DateTime(2024, 1, 1, 0, 1, 30), "00:01:30"),
      Editor<DateTimePicker>("START_TIME", "greater", c => c.Value = new DateTime(2024, 3, 1, 8, 0, 0), "2024-03-01T08:00:00"),
      Editor<DateTimePickerInterval>("START_TIME", "between", c => { c.StartDateTime = new DateTime(2024, 3, 1, 8, 0, 0); c.EndDateTime = new DateTime(2024, 3, 2, 18, 0, 0); },
        "2024-03-01T08:00:00 2024-03-02T18:00:00"),
      Editor<DateTimePickerInterval>("GLOBAL_DATE_SPAN", "between", c => { c.StartDateTime = new DateTime(2024, 3, 1); c.EndDateTime = new DateTime(2024, 3, 5); },
        "2024-03-01T00:00:00 2024-03-05T00:00:00"),
      Editor<DateTimePickerInterval>("GLOBAL_TIME_FRAME", "between", c => { c.StartDateTime = new DateTime(2024, 3, 1, 9, 0, 0); c.EndDateTime = new DateTime(2024, 3, 1, 17, 30, 0); },
        "2024-03-01T09:00:00 2024-03-01T17:30:00"),
      Editor<RelativeDateControl>("GLOBAL_DATE_SPAN", "relativeDate", c => c.Value = "Yesterday", "Yesterday"),
      // The agents are picked in the selection dialog.
      Editor<ReferencePickerControl>("AGENT", "oneOf", c =>
      {
        // The picker's single button opens the selection dialog. The first non-empty list's first
        // item is selected, moved across with "&>", and confirmed.
        Answer<ReferenceSelectionForm>(() => c.Controls.OfType<Button>().Single().PerformClick(), f =>
        {
          All(f).OfType<ListView>().First(l => l.Items.Count > 0).Items[0].Selected = true;
          All(f).OfType<Button>().Single(b => b.Text == "&>").PerformClick();
          All(f).OfType<Button>().Single(b => b.Text == "&OK").PerformClick();
        });
      }, "101  201 Alice Agent"),
    };

    /// <summary>
    /// Wraps the typed setter as Action&lt;object&gt; so a theory row can hold it. typeof(T) is
    /// kept for MakeGenericMethod.
    /// </summary>
    static object[] Editor<T>(string element, string op, Action<T> setValue, string values) => new object[] { element, op, (Action<object>)(c => setValue((T)c)), typeof(T), values };

    [Theory]
    [MemberData(nameof(ValueEditors))]
    public void AClauseDroppedOnTheConditionsIsEditedWithTheValueEditorOfItsOperator(string element, string op, Action<object> setValue, Type editorType, string values)
    {
      DropOnConditions(element);
      // A dropped clause has no values and is not a parameter. That tells the new GLOBAL_DATE_SPAN
      // clause apart from the template's own one, which is a parameter.
      ConditionClause clause = Clauses(Template.Conditions).Single(c => c.Element.Name == element && c.Values.Count == 0 && !c.UseAsParameter);
      // EditClause is generic in the editor type, so it is closed over the row's type before being
      // invoked.
      var edit = typeof(EditorTests).GetMethod(nameof(EditClause), BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(editorType);
      edit.Invoke(this, new object[] { clause, op, setValue });

      Assert.Equal(op, clause.Operator.Name);
      Assert.Equal(values, string.Join(" ", clause.Values));
      // Any clause edit must leave a full refresh pending.
      Assert.Equal(RefreshMethod.FullRefresh, editor.PendingRefresh);
    }

    [Fact]
    public void TheClauseEditorRefusesAClauseWithoutAField()
    {
      bool stayedOpen = false;
      Answer<ValueEditorForm>(() => Do("actNewClause"), form =>
      {
        // With no field chosen, OK must leave DialogResult at None. Answer then cancels the
        // dialog.
        form.AcceptButton.PerformClick();
        stayedOpen = form.DialogResult == DialogResult.None;
      });
      Assert.True(stayedOpen);
      // Only the template's date clause remains.
      Assert.Single(Clauses(Template.Conditions));
    }

    [Fact]
    public void SelectedClausesAreGroupedAndTheGroupBroken()
    {
      DropOnConditions("CALLER", "RECIPIENT", "CALLID");
      var conditions = Get<ConditionEditor>("lbConditions");
      // The dropped clauses, in drop order, all sit in one group, which is kept for comparison.
      var clauses = Clauses(Template.Conditions).Where(c => c.Element.Name != "GLOBAL_DATE_SPAN").ToList();
      var dropped = clauses[0].Group;
      conditions.ClearSelected();
      conditions.SelectedItems.Add(clauses[0]);
      conditions.SelectedItems.Add(clauses[1]);
      // The two selected clauses move to a new group, and CALLID stays where it was dropped.
      Do("actCreateGroup");
      var group = clauses[0].Group;
      Assert.NotSame(dropped, group);
      Assert.Same(group, clauses[1].Group);
      Assert.Equal(new[] { "CALLER", "RECIPIENT" }, group.Clauses.Select(c => c.Element.Name));

      conditions.ClearSelected();
      conditions.SelectedItems.Add(clauses[1]);
      // Breaking with only RECIPIENT selected takes it out of the group and leaves CALLER there.
      Do("actBreakGroup");
      Assert.NotSame(group, clauses[1].Group);
      Assert.Equal(new[] { "CALLER" }, group.Clauses.Select(c => c.Element.Name));
    }

    [Fact]
    public void ReportPropertiesAndGroupingAreSavedIntoTheTemplateFile()
    {
      Get<TextBox>("tbReportTitle").Text = "Calls by caller";
      Get<ComboBox>("cbOrientation").SelectedItem = PageOrientation.Portrait;
      // Raising OnClick flips the check box, so the saved value must be the opposite of the one
      // read here.
      bool printDate = Template.ShowPrintDate;
      Raise(Get<CheckBox>("chbShowPrintDate"), "OnClick", EventArgs.Empty);
      Get<CheckBox>("chbDetailsExpanded").Checked = true;
      Get<RadioButton>("rbExactMatchOnly").Checked = true;
      var groupBy2 = Get<ComboBox>("cbGroupBy2");
      // cbGroupBy2 sets the second grouping level, so CALLER comes after the template's existing
      // direction group.
      groupBy2.SelectedItem = groupBy2.Items.OfType<Element>().Single(e => e.Name == "CALLER");
      Assert.Equal(new[] { "CALL_DIRECTION", "CALLER" }, Columns(Template.GroupedColumns));
      Do("actSave");

      // Reloading from the file checks what was written, not the editor's object in memory.
      var saved = ReportTemplate.CreateFromFile(path, GD.Instance.Schema);
      Assert.Equal("Calls by caller", saved.Title);
      Assert.Equal(PageOrientation.Portrait, saved.PageOrientation);
      Assert.Equal(!printDate, saved.ShowPrintDate);
      // Summary stays, and the expanded-details check box replaces DetailCollapsed.
      Assert.Equal(ReportView.Summary | ReportView.DetailExpanded, saved.ReportViews);
      // The exact-match choice exists only on the CDR template type, hence the cast.
      Assert.True(((ReportEngines.CDR.CDRReportTemplate)saved).ExactMatchSessionsOnly);
      Assert.Equal(new[] { "CALL_DIRECTION", "CALLER" }, Columns(saved.GroupedColumns));
      Assert.False(Get<Cyronex.UI.Actions.Action>("actSave").Enabled);
    }

    [Fact]
    public void SaveAsWritesACopyUnderTheNameGivenAndEditsIt()
    {
      Get<TextBox>("tbReportTitle").Text = "Copy";
      // Save As asks for the name in a modal box holding one text box.
      Answer<Form>(() => Do("actSaveAs"), box =>
      {
        box.Controls.OfType<TextBox>().Single().Text = "Calls copy";
        box.AcceptButton.PerformClick();
      });
      string copy = Path.Combine(Folder, "Calls copy.zrt");
      Assert.Equal("Copy", ReportTemplate.CreateFromFile(copy, GD.Instance.Schema).Title);
      Assert.Equal("Calls", ReportTemplate.CreateFromFile(path, GD.Instance.Schema).Title);
      // Separators are normalised so that the path comparison holds on any platform. The editor
      // now edits the copy.
      Assert.Equal(copy.Replace('\\', '/'), Template.CurrentPath.Replace('\\', '/'));
      Assert.Equal("Edit: Calls copy", editor.Text);
    }

    [Fact]
    public void RefreshFillsTheDataViewFromTheDatabaseAndPreviewShowsTheReport()
    {
      // The template's one clause is the report period. Setting it to Yesterday is what makes
      // CheckConditions pass.
      EditClause<RelativeDateControl>(Clauses(Template.Conditions).Single(), "relativeDate", c => c.Value = "Yesterday");
      Assert.True(Template.CheckConditions());
      // What the refresh's worker leaves once the CDR licence check has passed: the data of the
      // template retrieved by a builder; then the refresh's completion fills the data view.
      var builder = new ReportBuilder(Template, new LicensedCdrEngine());
      Assert.True(builder.RetrieveDataFromDB());
      // The builder goes into the editor's private field, and no refresh is left pending.
      // RefreshDataView then runs as the refresh's completion would.
      typeof(EditReportForm).GetField("builder", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, builder);
      editor.PendingRefresh = RefreshMethod.NotRequired;
      typeof(EditReportForm).GetMethod("RefreshDataView", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, null);

      var nodes = ((TreeDataModel)Get<ReportDataView.ReportDataView>("tvData").Model).Nodes;
      // The top level holds one group node per call direction, read through the first plain column
      // for display.
      Assert.Equal(new[] { "Internal", "Inbound", "Outbound" },
        nodes.OfType<ReportEngines.CDR.CDRGroupNode>().Select(n => n.GetValue(Template.PlainColumns[0], NodeGetValueReason.ForDisplay)));

      Do("actPreview");
      var preview = host.MdiChildren.OfType<PreviewForm>().Single();
      Assert.Equal("Calls", preview.Text);
      // Preview opens as an MDI child of the host, titled after the template, with at least one
      // prepared page.
      Assert.True(preview.PreviewControl.Report.PreparedPages.Count > 0);
    }
  }
}
