/*
 * A user control that lets the user tick days of the week in a check-combo and exposes them as a
 * comma-separated string of day numbers. The list starts at the current culture's first day of the
 * week. Ticks are copied into selectedDays only when the drop-down closes. Setting Value parses
 * the string and rebuilds the list, and static helpers parse such strings or turn them into day
 * names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cyronex.UI.Combos;
using System.Globalization;
using Cyronex.Utils;

namespace MXreport.ValueEditors
{
  public class DaysOfWeekSelector : UserControl
  {
    private System.ComponentModel.IContainer components = null;
    private Cyronex.UI.Combos.CheckCombo chcDays;
    private List<DayOfWeek> selectedDays = new List<DayOfWeek>();
    
    public DaysOfWeekSelector()
    {
      InitializeComponent();
      FillCombo();
    }

    private void FillCombo()
    {
      chcDays.BeginUpdate();
      try
      {
        chcDays.TreeDropDown.Nodes.Clear();
        chcDays.CheckedItems.Clear();
        DayOfWeek firstDay = DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
        // With Monday as the first day, the first loop adds Monday to Saturday and the second adds
        // Sunday.
        for (DayOfWeek dow = firstDay; (int)dow <= (int)DayOfWeek.Saturday; ++dow)
          AddItem(dow);
        for (DayOfWeek dow = DayOfWeek.Sunday; (int)dow < (int)firstDay; ++dow)
          AddItem(dow);
      }
      finally
      {
        chcDays.EndUpdate();
        chcDays.Invalidate();
      }
    }

    private void AddItem(DayOfWeek d)
    {
      var node = new TreeNode(d.ToString());
      node.Tag = d;
      // Checked nodes are also added to CheckedItems, which chcDays_DropDownHided reads.
      node.Checked = selectedDays.Contains(d);
      chcDays.TreeDropDown.Nodes.Add(node);
      if (node.Checked)
        chcDays.CheckedItems.Add(node);
    }

    public static List<DayOfWeek> Parse(string s)
    {
      var days = new List<DayOfWeek>();
      string[] vals = s.Split(',');
      foreach (string str in vals)
      {
        // Empty entries, non-numbers and numbers rejected by InRange are skipped, while duplicates
        // are kept. For example, "1,,x,3" gives Monday and Wednesday.
        if (str != string.Empty && Int32.TryParse(str, out int value) && value.InRange(0, (int)DayOfWeek.Saturday))
          days.Add((DayOfWeek)int.Parse(str));
      }
      return days;
    }

    /// <summary>
    /// Gives the enum names joined by ", ", so "1,5" becomes "Monday, Friday".
    /// </summary>
    public static string FormattedValueToString(string s)
    {
      var days = Parse(s);
      string retVal = string.Empty;
      foreach (var day in days)
      {
        if (retVal != string.Empty)
          retVal += ", ";
        retVal += day.ToString();
      }
      return retVal;
    }

    public string Value
    {
      get
      {
        string s = string.Empty;
        foreach (var day in selectedDays)
        {
          if (s != string.Empty)
            s += ",";
          // Days appear in the order they were ticked, for example Monday and Friday give "1,5".
          s += ((int)day).ToString();
        }
        return s;
      }
      set 
      {
        selectedDays = Parse(value);
        FillCombo();
      }
    }

    private void chcDays_DropDownHided(object sender, EventArgs e)
    {
      selectedDays.Clear();
      foreach (TreeNode node in chcDays.CheckedItems)
        selectedDays.Add((DayOfWeek)node.Tag);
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
      this.chcDays = new Cyronex.UI.Combos.CheckCombo();
      this.SuspendLayout();
      // 
      // chcDays
      // 
      this.chcDays.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.chcDays.Location = new System.Drawing.Point(0, 0);
      this.chcDays.Name = "chcDays";
      this.chcDays.Size = new System.Drawing.Size(220, 22);
      this.chcDays.TabIndex = 0;
      this.chcDays.TreeImageList = null;
      this.chcDays.DropDownHided += new System.EventHandler(this.chcDays_DropDownHided);
      // 
      // DaysOfWeekSelector
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.chcDays);
      this.Name = "DaysOfWeekSelector";
      this.Size = new System.Drawing.Size(220, 22);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
