/*
 * A user control that edits one condition clause. The user picks an element in a tree drop-down,
 * picks an operator from that element type's operators, and enters a value in an editor control
 * built for the operator's editor type. Setting ReportTemplate fills the tree, and it should come
 * before Clause so RefreshData can find the element's node. Setting Clause copies its values into
 * a working list. Edits stay in that list and the controls until SaveValues writes the values,
 * operator and parameter flag back to the clause. Auxiliary lists of elements are fed to the
 * editor, and they may be loaded in the background, with SetAuxData pushing the result in later.
 */
using System;
using System.Windows.Forms;
using MXreport.TemplateElements;
using System.ComponentModel;
using System.Diagnostics;

namespace MXreport.ValueEditors
{
  #region Methods
  public class ClausePanel : UserControl
  {
    #region Classprivate/protected instance  variables
    /// <summary>
    /// Working copy of the clause values that editors are given. It reaches the clause only in
    /// SaveValues, or is replaced when the element changes.
    /// </summary>
    private ValueList values;
    private MXreport.TemplateElements.ConditionClause clause;
    private IEditor editor;
    /// <summary>
    /// ValueEditorType.None means no editor control is shown. DisposeEditorControl resets this
    /// field to None, so SetEditor treats the next type as new.
    /// </summary>
    private ValueEditorType editorType;
    private ReportTemplate reportTemplate;
    private System.ComponentModel.Container components = null;
    private Cyronex.UI.Combos.TreeCombo tcElement;
    private System.Windows.Forms.CheckBox cbUseAsParameter;
    private System.Windows.Forms.ComboBox cbOperators;
    private System.Windows.Forms.LinkLabel lblRemove;
    #endregion
    #region Events
    public event RunWorkerCompletedEventHandler OnCompleteAuxDataExecuting;
    public event EventHandler OnStartAuxDataExecuting;
    public event EventHandler OnChange;
    public event EventHandler OnRemoveClicked;
    #endregion
    public ClausePanel()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      // BeforeSelect stops nodes that are not elements from being picked, and AfterSelect closes
      // the drop-down after a pick.
      tcElement.TreeDropDown.BeforeSelect += new TreeViewCancelEventHandler(TreeDropDown_BeforeSelect);
      tcElement.TreeDropDown.AfterSelect +=new TreeViewEventHandler(TreeDropDown_AfterSelect);
    }

    public bool CanRemove
    {
      get { return lblRemove.Visible; }
      set { lblRemove.Visible = value; }
    }

    private void DoOnChange()
    {
      if (OnChange != null)
        OnChange(this, EventArgs.Empty);
    }
 
    private void TreeDropDown_AfterSelect(object sender, TreeViewEventArgs e)
    {
      if (tcElement.TreeDropDown.CanFocus && tcElement.DroppedDown)
        tcElement.DroppedDown = false;
    }

    private void TreeDropDown_BeforeSelect(object sender, TreeViewCancelEventArgs e)
    {
      // Nodes whose Tag is not an Element cannot be selected, so the combo's selection is always
      // an element node.
      if (!(e.Node.Tag is MXreport.TemplateElements.Element))
      {
        e.Cancel = true;
        return;
      }
    }

    private void FillOperators()
    {
      try
      {
        cbOperators.BeginUpdate();
        cbOperators.Items.Clear();
        // The early return still runs EndUpdate in the finally block and leaves the operator list
        // empty.
        if (Element == null)
          return;
        foreach (ElementTypeOperator ett in Element.Type.Operators)
          cbOperators.Items.Add(ett);
        // Setting SelectedIndex raises cbOperators_SelectedIndexChanged, which builds the editor
        // for that operator. A clause without an operator gets the first one.
        if (Clause.Operator != null)
          cbOperators.SelectedIndex = cbOperators.Items.IndexOf(Clause.Operator);
        else
          cbOperators.SelectedIndex = 0;
      }
      finally
      {
        cbOperators.EndUpdate();
      }
    }

    public void RefreshData()
    {
      Debug.Assert(Clause != null);
      cbUseAsParameter.Checked = Clause.UseAsParameter;
      if (Clause != null && Clause.Element != null)
      {
        tcElement.SelectNodeByTag(Clause.Element);
        tcElement.Value = Clause.Element.ToString();
      }
      FillOperators();
    }

    /// <summary>
    /// Counts one for each node collection, so the result is the node count plus one. For a root
    /// with two leaf nodes it is 1 + 1 + 1 = 3.
    /// </summary>
    private int GetNodeCountRecurs(TreeNodeCollection nodes)
    {
      if (nodes == null)
        return 0;

      int count = 1;
      foreach (TreeNode node in nodes)
        count += GetNodeCountRecurs(node.Nodes);
      return count;
    }

    private void FillElementsCombo()
    {
      Debug.Assert(reportTemplate != null);
      ElementSelectionForm.FillElementTree(tcElement.TreeDropDown.Nodes, reportTemplate, ElementVisibility.Condition);
      // All nodes are expanded so that every counted node is a visible row.
      tcElement.TreeDropDown.ExpandAll();
      // Height is the item height times (nodes + 1) plus 4, capped at 350. For example, with an
      // item height of 16 and 5 nodes it is 16 * 6 + 4 = 100.
      int height = tcElement.TreeDropDown.ItemHeight * GetNodeCountRecurs(tcElement.TreeDropDown.Nodes) + 4;
      if (height > 350)
        height = 350;
      tcElement.DropDownHeigth = height;
    }

    public ReportTemplate ReportTemplate
    {
      get { return reportTemplate; }
      set
      {
        reportTemplate = value;
        FillElementsCombo();
      }
    }

    public void DisableElementSelector()
    {
      tcElement.Enabled = false;
    }

    public void DisableExtendedOptions()
    {
      cbUseAsParameter.Enabled = false;
      // A clause used as a parameter keeps its operator and value editable. Otherwise they are
      // locked as well. The parameter box and the element selector are disabled in both cases.
      if (!clause.UseAsParameter)
      {
        cbOperators.Enabled = false;
        if (editor != null)
          editor.GetControl().Enabled = false;
      }
      DisableElementSelector();
    }
    #region Propeties
    #region Public properties

    public MXreport.TemplateElements.ConditionClause Clause
    {
      get
      {
        return clause;
      }
      set
      {
        clause = value;
        // The working list is a fresh copy of the clause's values, and RefreshData then reloads
        // every control from the new clause.
        values = new ValueList(clause);
        values.AddRange(clause.Values);
        RefreshData();
      }
    }
    #endregion
    #region Private properties
    private MXreport.TemplateElements.Element Element
    {
      get
      {
        if (Clause == null)
          return null;
        return Clause.Element;
      }
    }
    #endregion
    #endregion

    private void cbOperators_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      SetEditor(((ElementTypeOperator)cbOperators.SelectedItem).Editor);
    }

    private void AdjustEditorControl(Control control)
    {
      // Places the editor 10 pixels right of the operator combo and stretches it to 20 pixels
      // short of the panel's right edge. At the designer sizes, Left is 270 + 145 + 10 = 425 and
      // Width is 606 - 425 - 20 = 161.
      control.Left = cbOperators.Right + 10;
      control.Width = this.Width - control.Left - 20;
      control.Top = cbOperators.Top;
      control.Visible = true;
      control.Parent = this;
    }

    private DateTime StrToDateTimeDef(string s, DateTime def)
    {
      DateTime dt;
      if (!DateTime.TryParse(s, out dt))
      {
        dt = def;
      }
      return dt;
    }

    public static void AdjustValueForNewEditor(ConditionClause cc, ValueEditorType oldEditor, ValueEditorType newEditor)
    {
      // Applies the same trimming as SetEditor, but to a clause's stored values. When leaving
      // ItemsCollection, the first value keeps only the text before its first comma, so "a,b,c"
      // becomes "a".
      Cyronex.Utils.Logger.Logger.Info(String.Format("oldEditor = {0}, newEditor = {1}", oldEditor.ToString(), newEditor.ToString()));
      if (oldEditor == newEditor)
        return;
      switch (oldEditor)
      {
        case ValueEditorType.ItemsCollection:
          {
            if (cc.Values.Count > 0)
            {
              string s = cc.Values[0];
              int i = s.IndexOf(',');
              if (i != -1)
                cc.Values[0] = s.Substring(0, i);
            }
            break;
          }
      }
    }

    private void SetEditor(ValueEditorType editorType)
    {
      Cyronex.Utils.Logger.Logger.Info("Editor = " + editorType.ToString());
      // Choosing the same editor type again keeps the current control and its values.
      if (editorType == this.editorType)
        return;
      if (this.editorType != ValueEditorType.None)
      {
        // Values are pulled from the old editor before its control is disposed, so they can be
        // handed to the new editor.
        RetrieveValuesFromControl();
        switch (this.editorType)
        {
          case ValueEditorType.ItemsCollection:
            {
              if (values.Count > 0)
              {
                string s = values[0];
                int i = s.IndexOf(',');
                if (i != -1)
                  values[0] = s.Substring(0, i);
              }
              break;
            }
        }
      }
      DisposeEditorControl();

      // With None the panel is left without an editor, and editorType stays None.
      if (editorType == ValueEditorType.None)
        return;

      this.editorType = editorType;
      editor = EditorAbstractFactory.CreateEditor(editorType);
      AdjustEditorControl(editor.GetControl());
      // The new editor starts from the working values carried over from the previous editor.
      editor.SetValues(values);
      CheckAuxiliaryLists();
    }

    private void CheckAuxiliaryLists()
    {
      Cyronex.Utils.Logger.Logger.Log();
      // Clause.Element must be set here, since its auxiliary list is read without a null check.
      var alist = Clause.Element.AuxiliaryList;
      var cbEditor = editor.GetControl() as ComboBox;
      var refEditor = editor.GetControl() as ReferencePickerControl;
      if (refEditor != null)
      {
        // The popup button shows whenever the element has an auxiliary list, but the popup is
        // enabled only once that list is loaded.
        refEditor.PopupButtonVisible = alist != null;
        if (alist != null && alist.Loaded)
        {
          refEditor.Data = alist;
        }
        refEditor.EnablePopup = alist != null && alist.Loaded;
      }
      // Only an unbound combo is filled. Its current text is added to the list if missing so the
      // text is still among the items after binding.
      if (cbEditor != null && cbEditor.DataSource == null && alist != null && alist.Loaded)
      {
        if (Clause.Element.AuxiliaryList.Data.IndexOf(cbEditor.Text) == -1)
          Clause.Element.AuxiliaryList.Data.Add(cbEditor.Text);
        SetDropDownListSilently(Clause.Element.AuxiliaryList.Data, cbEditor);
      }
      // The background read starts only when Lock returns true. Its connection string comes from
      // the element's schema connection.
      if (alist != null && alist.Lock())
      {
        Cyronex.Utils.Logger.Logger.Info("Start background Sql execution: " + alist.Sql);
        var auxListReader = new Cyronex.Utils.DbUtils.DbStringsReader(alist.Sql, Clause.Element.Schema.MxConnection.GetMySqlConnectionString(false, false), Clause.Element);
        // This attaches the handlers subscribed to OnCompleteAuxDataExecuting at this moment, so
        // handlers added later miss this reader's completion.
        auxListReader.RunWorkerCompleted += this.OnCompleteAuxDataExecuting;
        if (OnStartAuxDataExecuting != null)
          OnStartAuxDataExecuting(this, EventArgs.Empty);
        auxListReader.RunWorkerAsync();
      }
    }

    public void SetAuxData(Element element)
    {
      // Data loaded for an element other than the current one is ignored.
      if (Element != element)
        return;

      var cbEditor = editor.GetControl() as ComboBox;
      if (cbEditor != null)
      {
        SetDropDownListSilently(element.AuxiliaryList.Data, cbEditor);
      }
      var refEditor = editor.GetControl() as ReferencePickerControl;
      // The picker is updated only if CheckAuxiliaryLists showed its popup button, meaning the
      // element had an auxiliary list.
      if (refEditor != null && refEditor.PopupButtonVisible)
      {
        refEditor.Data = element.AuxiliaryList;
        refEditor.EnablePopup = true;
      }
    }

    /// <summary>
    /// Rebinding DataSource can change the displayed text and caret, so they are saved first and
    /// restored afterwards. Painting is held off until EndUpdate.
    /// </summary>
    private static void SetDropDownListSilently(System.Collections.Generic.List<string> items, ComboBox cb)
    {
      cb.BeginUpdate();
      try
      {
        object selValue = cb.Text;
        int selStart = cb.SelectionStart;
        int selLength = cb.SelectionLength;
        cb.DataSource = items;
        cb.Text = (string)selValue;
        cb.SelectionStart = selStart;
        cb.SelectionLength = selLength;
      }
      finally
      {
        cb.EndUpdate();
      }
    }

    public bool ValidateValue()
    {
      // A clause with no element fails. With no editor there is nothing to check, so it passes.
      if (Element == null)
        return false;
      if (editor != null)
      {
        string message;
        bool valid = editor.Validate(out message);
        if (!valid)
        {
          MessageBox.Show(message, "Error",
            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        return valid;
      }
      return true;
    }

    public void SaveValues()
    {
      // Values are collected first so the clause gets what the editor currently shows. The
      // operator becomes null if none is selected.
      RetrieveValuesFromControl();
      clause.Values.Assign(values);
      clause.Operator = cbOperators.SelectedItem as ElementTypeOperator;
      clause.UseAsParameter = cbUseAsParameter.Checked;
    }

    private void RetrieveValuesFromControl()
    {
      // Without an editor the working list is cleared, so saving then stores no values.
      if (editorType != ValueEditorType.None && editor != null)
        editor.GetValues();
      else
        values.Clear();
    }

    private void DisposeEditorControl()
    {
      if (editor != null)
      {
        editor.DisposeControl();
        editorType = ValueEditorType.None;
      }
    }

    private void tcElement_ValueChanged(object sender, System.EventArgs e)
    {
      // Nothing happens when there is no selection, the node is not an element, or the same
      // element is chosen again.
      if (tcElement.TreeDropDown.SelectedNode == null ||
        !(tcElement.TreeDropDown.SelectedNode.Tag is Element) ||
        Clause.Element == tcElement.TreeDropDown.SelectedNode.Tag)
        return;

      // Changing the element clears the clause's values and operator at once, not at SaveValues.
      // RefreshData then picks the new element's first operator and builds its editor.
      DisposeEditorControl();
      Clause.Element = (Element)tcElement.TreeDropDown.SelectedNode.Tag;
      Clause.Values.Clear();
      Clause.Operator = null;
      values = new ValueList(clause);
      RefreshData();
    }
    #endregion

    private void lblRemove_Clicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // The panel only raises OnRemoveClicked. Removing the panel is left to the subscriber.
      if (OnRemoveClicked != null)
        OnRemoveClicked(this, EventArgs.Empty);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.tcElement = new Cyronex.UI.Combos.TreeCombo();
      this.cbUseAsParameter = new System.Windows.Forms.CheckBox();
      this.cbOperators = new System.Windows.Forms.ComboBox();
      this.lblRemove = new System.Windows.Forms.LinkLabel();
      this.SuspendLayout();
      // 
      // tcElement
      // 
      this.tcElement.DropDownHeigth = 350;
      this.tcElement.Location = new System.Drawing.Point(96, 3);
      this.tcElement.Name = "tcElement";
      this.tcElement.ReadOnly = true;
      this.tcElement.Size = new System.Drawing.Size(164, 21);
      this.tcElement.TabIndex = 7;
      this.tcElement.TreeImageList = null;
      this.tcElement.ValueChanged += new System.EventHandler(this.tcElement_ValueChanged);
      // 
      // cbUseAsParameter
      // 
      this.cbUseAsParameter.AutoSize = true;
      this.cbUseAsParameter.Location = new System.Drawing.Point(59, 6);
      this.cbUseAsParameter.Name = "cbUseAsParameter";
      this.cbUseAsParameter.Size = new System.Drawing.Size(15, 14);
      this.cbUseAsParameter.TabIndex = 6;
      this.cbUseAsParameter.UseVisualStyleBackColor = true;
      // 
      // cbOperators
      // 
      this.cbOperators.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbOperators.FormattingEnabled = true;
      this.cbOperators.Location = new System.Drawing.Point(270, 3);
      this.cbOperators.MaxDropDownItems = 12;
      this.cbOperators.Name = "cbOperators";
      this.cbOperators.Size = new System.Drawing.Size(145, 21);
      this.cbOperators.TabIndex = 8;
      this.cbOperators.SelectedIndexChanged += new System.EventHandler(this.cbOperators_SelectedIndexChanged);
      // 
      // lblRemove
      // 
      this.lblRemove.AutoSize = true;
      this.lblRemove.Location = new System.Drawing.Point(8, 5);
      this.lblRemove.Name = "lblRemove";
      this.lblRemove.Size = new System.Drawing.Size(36, 13);
      this.lblRemove.TabIndex = 5;
      this.lblRemove.TabStop = true;
      this.lblRemove.Text = "delete";
      this.lblRemove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblRemove_Clicked);
      // 
      // ClausePanel
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lblRemove);
      this.Controls.Add(this.tcElement);
      this.Controls.Add(this.cbUseAsParameter);
      this.Controls.Add(this.cbOperators);
      this.Name = "ClausePanel";
      this.Size = new System.Drawing.Size(606, 35);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
