/*
 * Provides the editor control for a presence column's settings. It has a check combo of composite
 * presences and two radio buttons that pick the base for the percentage. LoadData checks each
 * composite whose basic presences all appear in the extender's ComposedOf collection, and it
 * selects a radio button from RelativeTo.IsAll. SaveData rebuilds ComposedOf from the checked
 * composites, sets a RelativeTo flag, and asks for only this column to be refreshed. Each
 * composite's definition comes from a report element, found by alias in the column's template
 * report type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyronex.UI;
using Cyronex.UI.Combos;
using Cyronex.Utils;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
  public class PresenceCustomProperty : MXreport.ReportDataView.BaseColumnProperty
  {
    private IContainer components;
    private Label label1;
    private CheckCombo cbComposedOf;
    private Label label2;
    private RadioButton rbTotalTime;
    private RadioButton rbLoggedIn;
    /// <summary>
    /// Aliases of the report elements that define the composites. The combo lists them in this
    /// order.
    /// </summary>
    private string[] compositePresenceNames = 
    {
      "PRESENCE_OFFLINE", 
      "PRESENCE_IDLE", 
      "PRESENCE_NOT_AVAILBALE", 
      "PRESENCE_ON_THE_PHONE"
    };
    public PresenceCustomProperty()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The "as" cast gives null when the column's extender is some other type. The methods below
    /// use the result without a null check.
    /// </summary>
    private PresenceExtender Extender
    {
      get
      {
        return ReportColumn.Extender as PresenceExtender;
      }
    }
    /// <summary>
    /// Clears and reloads the combo, then sizes the dropdown to fit its nodes plus 4 pixels. For
    /// example, 4 nodes with an item height of 16 give 68. EndUpdate is in the finally block so the
    /// combo does not stay in update mode if loading throws.
    /// </summary>
    private void LoadCombo(CheckCombo cb, PresenceCollection presences, bool addAllPresences)
    {
      cb.BeginUpdate();
      try
      {
        cb.Clear();
        LoadPresencesToCombo(cb, presences);
        cb.DropDownHeigth = cb.TreeDropDown.Nodes.Count * cb.TreeDropDown.ItemHeight + 4;
      }
      finally
      {
        cb.EndUpdate();
        cb.Invalidate();
      }
    }


    private class CompositePresence
    {
      internal string Name { get; set; }
      internal BasicPresence[] BasicPresences { get; set; }
      public override string ToString()
      {
        return Name;
      }
      /// <summary>
      /// True only when every basic presence of this composite is in the given set. The count check
      /// is an early exit. For example, composite {1,2} matches {1,2,5} but fails {1} at the count
      /// check. A composite with no basic presences matches any set.
      /// </summary>
      public bool Matched(IEnumerable<BasicPresence> presences)
      {
        if (presences.Count() < BasicPresences.Length)
        {
          return false;
        }
        foreach (BasicPresence bp in BasicPresences)
        {
          if (!presences.Any(p => p == bp))
          {
            return false; 
          }
        }
        return true;
      }
    }

    /// <summary>
    /// Takes the first "DefaultComposedOf" parameter of the element and splits it on commas. Each
    /// piece is parsed as an int and cast to BasicPresence, so "3,4" gives two presences. First()
    /// throws if the parameter is absent, and int.Parse throws on a non-numeric piece.
    /// </summary>
    private CompositePresence CreateCompositePresence(string elementName)
    {
      var element = Extender.ReportColumn.Template.ReportType.FindElementByAlias(elementName);
      return new CompositePresence()
        {
          Name = element.DisplayName,
          BasicPresences = element.ExntederParameters.Where(p => p.FieldName == "DefaultComposedOf").Select(p => p.Value.Split(',')).First().Select(str => (BasicPresence)int.Parse(str)).ToArray()
        };
    }

    private void LoadPresencesToCombo(CheckCombo  cb, PresenceCollection presences)
    {
      foreach (string ce in compositePresenceNames)
      {
        CompositePresence cp = CreateCompositePresence(ce);
        AddItemToCombo(cb, cp, cp.Matched(presences));
      }
    }
    /// <summary>
    /// Checked nodes also go into CheckedItems, because SaveCombo reads that list rather than the
    /// node flags.
    /// </summary>
    private TreeNode AddItemToCombo(CheckCombo cb, CompositePresence compositePresence, bool isChecked)
    {
      var node = new TreeNode(compositePresence.Name);
      node.Tag = compositePresence;
      node.Checked = isChecked;
      cb.TreeDropDown.Nodes.Add(node);
      if (node.Checked)
      {
        cb.CheckedItems.Add(node);
      }
      return node;
    }
    /// <summary>
    /// The collection is cleared first, so after saving it holds only presences from checked
    /// composites. A presence that no listed composite covers is dropped.
    /// </summary>
    private void SaveCombo(CheckCombo cb, PresenceCollection presences)
    {
      presences.Clear();
      foreach (TreeNode node in cb.CheckedItems)
      {
        foreach (var pr in ((CompositePresence)node.Tag).BasicPresences)
        {
          presences.Add(pr, true);
        }
      }
    }
    /// <summary>
    /// Sets the flag that matches whichever radio button is checked.
    /// </summary>
    internal override MXreport.ReportDataView.RefreshMethod SaveData()
    {
      SaveCombo(cbComposedOf, Extender.ComposedOf);
      if (rbTotalTime.Checked)
      {
        Extender.RelativeTo.IsAll = true;
      }
      else if (rbLoggedIn.Checked)
      { 
        Extender.RelativeTo.IsTotalLoggedIn = true;
      }
      return MXreport.ReportDataView.RefreshMethod.ThisColumn;
    }

    /// <summary>
    /// Any RelativeTo that is not IsAll selects the logged-in button.
    /// </summary>
    internal override void LoadData()
    {
      LoadCombo(cbComposedOf, Extender.ComposedOf, false);
      if (Extender.RelativeTo.IsAll)
      {
        rbTotalTime.Checked = true;
      }
      else
      {
        rbLoggedIn.Checked = true;
      }
    }
    /// <summary>
    /// Returns false while the dropdown is open, so the host keeps this window up during selection.
    /// </summary>
    internal override bool CanHideParentWindow
    {
      get
      {
        return !cbComposedOf.DroppedDown;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      label1 = new Label();
      label2 = new Label();
      cbComposedOf = new CheckCombo();
      rbTotalTime = new RadioButton();
      rbLoggedIn = new RadioButton();
      SuspendLayout();
      // label1
      label1.AutoSize = true;
      label1.Location = new Point(5, 7);
      label1.Name = "label1";
      label1.Size = new Size(69, 13);
      label1.TabIndex = 0;
      label1.Text = "Composed of";
      // label2
      label2.AutoSize = true;
      label2.Location = new Point(5, 36);
      label2.Name = "label2";
      label2.Size = new Size(98, 13);
      label2.TabIndex = 2;
      label2.Text = "Percent Relative to";
      // cbComposedOf
      cbComposedOf.DropDownHeigth = 200;
      cbComposedOf.Location = new Point(114, 4);
      cbComposedOf.Name = "cbComposedOf";
      cbComposedOf.ReadOnly = true;
      cbComposedOf.Size = new Size(198, 23);
      cbComposedOf.TabIndex = 1;
      cbComposedOf.TreeImageList = null;
      // rbTotalTime
      rbTotalTime.AutoSize = true;
      rbTotalTime.Checked = true;
      rbTotalTime.Location = new Point(114, 33);
      rbTotalTime.Name = "rbTotalTime";
      rbTotalTime.Size = new Size(75, 17);
      rbTotalTime.TabIndex = 4;
      rbTotalTime.TabStop = true;
      rbTotalTime.Text = "Total Time";
      rbTotalTime.UseVisualStyleBackColor = true;
      // rbLoggedIn
      rbLoggedIn.AutoSize = true;
      rbLoggedIn.Location = new Point(114, 56);
      rbLoggedIn.Name = "rbLoggedIn";
      rbLoggedIn.Size = new Size(126, 17);
      rbLoggedIn.TabIndex = 5;
      rbLoggedIn.Text = "Total Time Logged In";
      rbLoggedIn.UseVisualStyleBackColor = true;
      // PresenceCustomProperty
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(rbLoggedIn);
      Controls.Add(rbTotalTime);
      Controls.Add(label2);
      Controls.Add(cbComposedOf);
      Controls.Add(label1);
      Name = "PresenceCustomProperty";
      Size = new Size(317, 82);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
