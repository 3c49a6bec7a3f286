using System.Drawing;
using System.Windows.Forms;
using MXreport.Types.CustomReportParameter;

namespace Cyronex.ReportBuilder.UI
{
  /// <summary>
  /// Shared pieces of the parameter editor controls: one row of caption and editors, and the copy of the
  /// caption and display flag into the parameter an editor hands back.
  /// </summary>
  internal static class EditorLayout
  {
    internal static Label AddRow(UIParameter owner, params Control[] editors)
    {
      var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
      var caption = new Label { Width = 120, TextAlign = ContentAlignment.MiddleLeft };
      row.Controls.Add(caption);
      row.Controls.AddRange(editors);
      owner.Controls.Add(row);
      owner.Size = row.PreferredSize;
      return caption;
    }

    internal static T Keep<T>(T result, Parameter source) where T : Parameter
    {
      result.Caption = source.Caption;
      result.DisplayUI = source.DisplayUI;
      return result;
    }
  }
}
