/*
 * Edits a TimeSpanParameter with an all-day check box and two time-only pickers; checking the box
 * disables the pickers. SetParameter moves the stored times onto today's date. GetParameter builds
 * either an all-day parameter or one that holds the two picker values.
 */
using System;
using System.Windows.Forms;
using MXreport.Types.CustomReportParameter;

namespace Cyronex.ReportBuilder.UI
{
  /// <summary>
  /// Edits the daily time window: all day long, or a start and an end time.
  /// </summary>
  public class TimeSpanControl : UIParameter
  {
    private readonly CheckBox allDay = new CheckBox { Text = "All day long", AutoSize = true };
    private readonly DateTimePicker start = TimePicker();
    private readonly DateTimePicker end = TimePicker();
    private readonly Label caption;
    private TimeSpanParameter parameter;

    public TimeSpanControl()
    {
      allDay.CheckedChanged += (s, e) => start.Enabled = end.Enabled = !allDay.Checked;
      caption = EditorLayout.AddRow(this, allDay, start, end);
    }

    /// <summary>
    /// The custom HH:mm:ss format with up-down arrows means only the time of day is edited.
    /// </summary>
    private static DateTimePicker TimePicker() =>
      new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm:ss", ShowUpDown = true, Width = 90 };

    public override void SetParameter(Parameter p)
    {
      parameter = (TimeSpanParameter)p;
      caption.Text = p.Caption;
      // The parameter keeps its times on year 1, before the pickers' earliest date.
      start.Value = DateTime.Today + parameter.StartTime.TimeOfDay;
      // For example, a stored end of 17:00 on year 1 shows as 17:00 today.
      end.Value = DateTime.Today + parameter.EndTime.TimeOfDay;
      allDay.Checked = parameter.IsAllDayLong;
      // Set explicitly because CheckedChanged does not fire when Checked keeps its value, as on a
      // first load that is not all day.
      start.Enabled = end.Enabled = !allDay.Checked;
    }

    public override Parameter GetParameter()
    {
      // The values handed back carry today's date, not year 1.
      var result = allDay.Checked
        ? new TimeSpanParameter(parameter.Name)
        : new TimeSpanParameter(parameter.Name, start.Value, end.Value);
      return EditorLayout.Keep(result, parameter);
    }
  }
}
