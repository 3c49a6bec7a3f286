/*
 * Base control for parameter editors; SetParameter does nothing and GetParameter returns null.
 */
using System.Windows.Forms;
using MXreport.Types.CustomReportParameter;

namespace Cyronex.ReportBuilder.UI
{
  public class UIParameter : UserControl
  {
    public virtual void SetParameter(Parameter parameter) 
    {

    }

    public virtual Parameter GetParameter()
    {
      return null;
    }
  }
}
