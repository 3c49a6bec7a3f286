/*
 * Edits a duration interval as two time-of-day values in a paired picker control. Stored strings
 * are read only when exactly two are present, and RetrieveValues appends start, then end, in
 * invariant HH:mm:ss form.
 */
using System.Globalization;
using System.Windows.Forms;

namespace MXreport.ValueEditors
{
    /// <summary>
    /// Value editor to manage DURATION interval value (two DURATION values) string formatted as hh:mm:ss.
    /// </summary>
    class VEDurationTimeInterval : VEBase<DateTimePickerInterval>
    {
        public VEDurationTimeInterval()
        {
            control.SetDateTimeFlags(DateTimePickerInterval.DateTimeFlags.Time | DateTimePickerInterval.DateTimeFlags.Seconds);
        }
        //-------------------------------------------------------------------------

        protected override void SetValues()
        {
            // With one or three entries, both sides fall back to MinDate, so a partial list is
            // never half applied.
            control.StartDateTime = StrToDateTimeDef(values.Count == 2 ? values[0] : string.Empty, control.MinDate);
            control.EndDateTime = StrToDateTimeDef(values.Count == 2 ? values[1] : string.Empty, control.MinDate);
        }
        //-------------------------------------------------------------------------

        protected override void RetrieveValues()
        {
            // The "T" pattern drops the date part, so only hours, minutes and seconds are kept.
            values.Add(control.StartDateTime.ToString("T", DateTimeFormatInfo.InvariantInfo));
            values.Add(control.EndDateTime.ToString("T", DateTimeFormatInfo.InvariantInfo));
        }
    }
}
