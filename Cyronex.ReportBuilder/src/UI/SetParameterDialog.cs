using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyronex.UI.Docking;
using Cyronex.UI.Preview;
using Cyronex.Utils;
using MXreport.Types.CustomReportParameter;

namespace Cyronex.ReportBuilder.UI
{
  /// <summary>
  /// Shows one editor per displayed parameter. OK refuses invalid values (an empty user list means all users); in RunReport mode it then builds
  /// the report from FileName with all parameters and shows its preview in DockPanel, in SetConditions mode
  /// it only closes so the caller can read GetParameters().
  /// </summary>
  public class SetParameterDialog : Form
  {
    public IReportFactory repFactory;
    public DockPanel DockPanel { get; set; }
    public string FileName { get; set; }

    private readonly ParameterDialogMode mode;
    private readonly ParameterCollection parameters;
    private readonly FlowLayoutPanel editors = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };
    private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Bottom };

    public SetParameterDialog(ParameterDialogMode mode, ParameterCollection parameters)
    {
      this.mode = mode;
      this.parameters = parameters;
      Text = mode == ParameterDialogMode.RunReport ? "Run report" : "Report parameters";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = ShowInTaskbar = false;

      var ok = new Button { Text = mode == ParameterDialogMode.RunReport ? "Run" : "OK" };
      var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
      ok.Click += (s, e) => Accept();
      AcceptButton = ok;
      CancelButton = cancel;
      buttons.Controls.AddRange(new Control[] { cancel, ok });
      Controls.Add(editors);
      Controls.Add(buttons);
    }

    // Fits the dialog to its editors and buttons.
    protected override void OnLoad(EventArgs e)
    {
      ClientSize = new System.Drawing.Size(Math.Max(editors.PreferredSize.Width, buttons.PreferredSize.Width), editors.PreferredSize.Height + buttons.PreferredSize.Height);
      base.OnLoad(e);
    }

    public void AddUIParameter(UIParameter control)
    {
      editors.Controls.Add(control);
    }

    public ParameterCollection GetParameters()
    {
      var result = new ParameterCollection();
      foreach (UIParameter control in editors.Controls.OfType<UIParameter>())
        result.Add(control.GetParameter());
      return result;
    }

    private void Accept()
    {
      ParameterCollection values = GetParameters();
      // An empty user list stands for all users (the report's filter is then off), so only it may stay empty.
      Parameter invalid = values.Parameters.Values.FirstOrDefault(p => !p.IsValid() && !(p is UserListParameter));
      if (invalid != null)
      {
        MessageBox.Show(this, $"Please enter a valid value for \"{invalid.Caption}\".", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      if (mode == ParameterDialogMode.RunReport)
      {
        parameters.Merge(values);
        ZCursor.Instance.ShowWait();
        try
        {
          var preview = new PreviewForm { Text = Path.GetFileNameWithoutExtension(FileName) };
          var report = repFactory.CreateReport(FileName, parameters);
          report.Preview = preview.PreviewControl;
          report.Prepare();
          report.ShowPrepared();
          preview.PreviewControl.Report.FileName = preview.Text;
          preview.Show(DockPanel);
        }
        catch (Exception ex)
        {
          MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }
        finally
        {
          ZCursor.Instance.Restore();
        }
      }
      DialogResult = DialogResult.OK;
    }
  }
}
