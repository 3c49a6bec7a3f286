/*
 * Opens the parameter dialogs for report files. A builder holds a time zone and a connection
 * string and passes both to the CreateControlVisitor that builds one control per parameter.
 * RunReport and EditReport both obtain a report factory through the caller's delegate and read the
 * file's parameters under a wait cursor. They then open the dialog; RunReport returns its result,
 * while EditReport saves the parameters back to the file on OK.
 */
using System;
using System.Windows.Forms;
using Cyronex.Utils;
using Cyronex.UI.Docking;

using MXreport.Types.CustomReportParameter;

namespace Cyronex.ReportBuilder.UI
{
  public class UIBuilder
  {
    public delegate IReportFactory OnGetReportFactory();

    System.TimeZoneInfo tzInfo;
    string connectionString;

    public UIBuilder(System.TimeZoneInfo tz, string connectionString)
    {
      this.tzInfo = tz;
      this.connectionString = connectionString;
    }

    /// <summary>
    /// Resolves the time zone name through TimeZoneManager instead of taking a TimeZoneInfo.
    /// </summary>
    public UIBuilder(string timeZone, string connectionString)
    {
      this.tzInfo = TimeZoneManager.GetWindowsTimeZone(timeZone);
      this.connectionString = connectionString;
    }

    public SetParameterDialog CreateSetParameterDialog(ParameterCollection parameters, ParameterDialogMode mode = ParameterDialogMode.RunReport)
    {
      SetParameterDialog dlg = new SetParameterDialog(mode, parameters);

      // One visitor serves all parameters, and Control is read right after each Accept. Parameters
      // for which it leaves Control null get no control in the dialog.
      CreateControlVisitor visitor = new CreateControlVisitor(this.tzInfo, this.connectionString);
      foreach (var item in parameters.Parameters)
      {
        item.Value.Accept(visitor);

        if (visitor.Control != null)
        {
          dlg.AddUIParameter(visitor.Control);
        }
      }

      return dlg;
    }

    public System.Windows.Forms.DialogResult RunReport(string filename, DockPanel dock, OnGetReportFactory getReportFactory)
    {
      // The finally block restores the cursor even when the delegate or ExtractParameters throws,
      // and the exception still propagates to the caller.
      ZCursor.Instance.ShowWait();

      IReportFactory reportFactory;
      ParameterCollection parameters;
      try
      {
        reportFactory = getReportFactory();
        parameters = reportFactory.ExtractParameters(filename);
      }
      finally
      {
        ZCursor.Instance.Restore();
      }

      var dlg = CreateSetParameterDialog(parameters, ParameterDialogMode.RunReport);
      dlg.repFactory = reportFactory;
      dlg.DockPanel = dock;
      dlg.FileName = filename;

      return dlg.ShowDialog();
    }

    public System.Windows.Forms.DialogResult EditReport(string filename, DockPanel dock, OnGetReportFactory getReportFactory)
    {
      ZCursor.Instance.ShowWait();

      IReportFactory reportFactory;
      ParameterCollection parameters;
      try
      {
        reportFactory = getReportFactory();
        parameters = reportFactory.ExtractParameters(filename);
      }
      finally
      {
        ZCursor.Instance.Restore();
      }

      var dlg = CreateSetParameterDialog(parameters, ParameterDialogMode.SetConditions);
      dlg.repFactory = reportFactory;
      dlg.DockPanel = dock;
      dlg.FileName = filename;

      var res = dlg.ShowDialog();
      // Only OK merges the dialog's values into the extracted collection and writes them to the
      // file. Every other result returns Cancel without saving.
      if (res == DialogResult.OK)
      {
        parameters.Merge(dlg.GetParameters());
        reportFactory.SaveParametersToReport(filename, parameters);

        return DialogResult.OK;
      }

      return DialogResult.Cancel;
    }

  }
}
