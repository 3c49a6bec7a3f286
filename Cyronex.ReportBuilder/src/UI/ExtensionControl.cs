using System.Windows.Forms;
using Cyronex.ReportBuilder.Utils;
using MXreport.Types.CustomReportParameter;

namespace Cyronex.ReportBuilder.UI
{
  /// <summary>
  /// Edits an extension template such as "1xx, 200-250, 5*". DisplayValue keeps the template; Value is the
  /// regular expression TemplateTranslator makes of it, empty while the template is malformed.
  /// </summary>
  public class ExtensionControl : UIParameter
  {
    private readonly TextBox template = new TextBox { Width = 200 };
    private readonly Label error = new Label { Width = 330, Height = 30, ForeColor = System.Drawing.Color.Red };
    private readonly Label caption;
    private ExtensionParameter parameter;

    public ExtensionControl()
    {
      template.TextChanged += (s, e) => Translate();
      caption = EditorLayout.AddRow(this, template, error);
    }

    // Shows the translator's complaint next to the text box.
    private string Translate()
    {
      try
      {
        error.Text = string.Empty;
        return TemplateTranslator.Translate(template.Text);
      }
      catch (ETemplateException ex)
      {
        error.Text = ex.Message;
        return string.Empty;
      }
    }

    public override void SetParameter(Parameter p)
    {
      parameter = (ExtensionParameter)p;
      caption.Text = p.Caption;
      template.Text = parameter.DisplayValue;
    }

    public override Parameter GetParameter() =>
      EditorLayout.Keep(new ExtensionParameter(parameter.Name, Translate(), template.Text), parameter);
  }
}
