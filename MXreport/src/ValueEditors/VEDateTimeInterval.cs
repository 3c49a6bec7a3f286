/*
 * Edits a date-and-time interval in a two-picker control. SetValues reads start and end from the
 * shared values list only when it holds exactly two entries. Otherwise each parse gets an empty
 * string plus a fallback built from today in the configured time zone. RetrieveValues appends
 * start, then end, so list order matters.
 */
using System.Globalization;
using System.Linq;

namespace MXreport.ValueEditors
{
    /// <summary>
    /// Composite control of Start/Final DateTimePicker's to manage interval of two values.
    /// </summary>
    class VEDateTimeInterval : VEBase<DateTimePickerInterval>
    {
        public VEDateTimeInterval()
        {
            // Both Date and Time flags are set, unlike the duration and time interval editors,
            // which use Time with Seconds.
            control.SetDateTimeFlags(DateTimePickerInterval.DateTimeFlags.Date | DateTimePickerInterval.DateTimeFlags.Time);
        }
        //--------------------------------------------------------------------------------

        protected override void SetValues()
        {
            // default dates - from 7 days ago to the end of today
            control.StartDateTime = StrToDateTimeDef(values.Count == 2 ? values[0] : string.Empty,
                Cyronex.Utils.DateTimeUtils.Today(GD.Instance.AppSettings.TimeZoneWin).AddDays(-7));
            // The fallback end is today plus 23 hours 59 minutes, so it is end of day at minute
            // precision with seconds at zero.
            control.EndDateTime = StrToDateTimeDef(values.Count == 2 ? values[1] : string.Empty,
                Cyronex.Utils.DateTimeUtils.Today(GD.Instance.AppSettings.TimeZoneWin).AddHours(23).AddMinutes(59));
        }
        //-------------------------------------------------------------------------

        protected override void RetrieveValues()
        {
            // The invariant sortable pattern includes the date and keeps the saved text
            // independent of regional settings.
            values.Add(control.StartDateTime.ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern));
            values.Add(control.EndDateTime.ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern));
        }
    }
}
