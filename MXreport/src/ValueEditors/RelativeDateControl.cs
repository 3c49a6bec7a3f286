/*
 * A drop-down list of RelativeDate descriptions whose Value is the enum name of the chosen entry.
 * Setting Value maps a name to its description and selects it.
 */
using System;
using System.Windows.Forms;
using Cyronex.Utils;

namespace MXreport.ValueEditors
{
  public class RelativeDateControl : System.Windows.Forms.UserControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    private System.Windows.Forms.ComboBox ComboBox;
    public RelativeDateControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      FillCombo();
    }

    public string Value
    {
      get
      {
        // Maps the selected description back to the enum and returns its name. This needs an item
        // to be selected.
        return ComboBox.SelectedItem.ToString().FromDescription<RelativeDate>().ToString();
      }
      set
      {
        // A name that Enum.Parse rejects with ArgumentException falls back to Today.
        RelativeDate relDate = RelativeDate.Today;
        try
        {
          relDate = (RelativeDate)Enum.Parse(typeof(RelativeDate), value);
        }
        catch (ArgumentException) { }
        // A description that is not in the list gives index -1, which clears the selection.
        ComboBox.SelectedIndex = ComboBox.Items.IndexOf(relDate.GetDescription<RelativeDate>());
      }
    }

    private void FillCombo()
    {
      ComboBox.BeginUpdate();
      try
      {
        ComboBox.Items.Clear();
        foreach (RelativeDate rd in Enum.GetValues(typeof(RelativeDate)))
        {
          string s = rd.GetDescription<RelativeDate>();
          // Values without a description are not listed, so they cannot be chosen.
          if (!string.IsNullOrEmpty(s))
          {
            ComboBox.Items.Add(s);
          }
        }
      }
      finally
      {
        ComboBox.EndUpdate();
      }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.ComboBox = new System.Windows.Forms.ComboBox();
      this.SuspendLayout();
      // 
      // ComboBox
      // 
      this.ComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ComboBox.FormattingEnabled = true;
      this.ComboBox.Location = new System.Drawing.Point(0, 0);
      this.ComboBox.Name = "ComboBox";
      this.ComboBox.Size = new System.Drawing.Size(292, 21);
      this.ComboBox.TabIndex = 0;
      // 
      // RelativeDateControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.ComboBox);
      this.Name = "RelativeDateControl";
      this.Size = new System.Drawing.Size(292, 23);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
