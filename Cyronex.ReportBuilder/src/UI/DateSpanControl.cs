/*
 * Edits a DateSpanParameter with a combo box of "Select dates" plus every DateInterval value, and
 * two date pickers. SetParameter loads the stored dates and then the selection. Choosing an
 * interval runs ShowPeriod, which fills the pickers with that interval's dates in the given zone
 * and locks them. GetParameter builds a new parameter from whichever form is selected and carries
 * over the name, caption and display flag.
 */
using System;
using System.Windows.Forms;
using MXreport.Types.CustomReportParameter;

namespace Cyronex.ReportBuilder.UI
{
  /// <summary>
  /// Edits a date span: a relative period (resolved in the given time zone) or two chosen dates.
  /// </summary>
  public class DateSpanControl : UIParameter
  {
    private const string SelectDates = "Select dates";
    private readonly TimeZoneInfo timeZone;
    private readonly ComboBox period = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 110 };
    private readonly DateTimePicker start = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 100 };
    private readonly DateTimePicker end = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 100 };
    private readonly Label caption;
    private DateSpanParameter parameter;

    public DateSpanControl(TimeZoneInfo tz)
    {
      timeZone = tz;
      period.Items.Add(SelectDates);
      foreach (DateInterval interval in Enum.GetValues(typeof(DateInterval)))
        period.Items.Add(interval);
      period.SelectedIndexChanged += (s, e) => ShowPeriod();
      caption = EditorLayout.AddRow(this, period, start, end);
    }

    // A relative period shows its dates and locks the pickers; "Select dates" unlocks them.
    private void ShowPeriod()
    {
      // Only the enum items are DateInterval; the "Select dates" string fails this test.
      bool relative = period.SelectedItem is DateInterval;
      start.Enabled = end.Enabled = !relative;
      if (relative)
      {
        var span = TimeUtils.GetInterval((DateInterval)period.SelectedItem, timeZone);
        start.Value = span.Item1;
        end.Value = span.Item2;
      }
    }

    public override void SetParameter(Parameter p)
    {
      parameter = (DateSpanParameter)p;
      caption.Text = p.Caption;
      start.Value = parameter.StartDate;
      end.Value = parameter.EndDate;
      // This is set last because changing the selection runs ShowPeriod, which replaces the dates
      // just loaded with the interval's freshly resolved ones and sets whether the pickers are
      // enabled.
      period.SelectedItem = parameter.IsInterval ? (object)parameter.Interval : SelectDates;
    }

    public override Parameter GetParameter()
    {
      // A chosen interval is stored as the interval itself, not as the dates shown. SetParameter
      // must have run first, since the name comes from parameter.
      var result = period.SelectedItem is DateInterval interval
        ? new DateSpanParameter(parameter.Name, interval, timeZone)
        : new DateSpanParameter(parameter.Name, start.Value, end.Value);
      return EditorLayout.Keep(result, parameter);
    }
  }
}
