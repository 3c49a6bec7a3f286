using System;
using System.Globalization;

namespace MXreport.ValueEditors
{
    /// <summary>
    /// Editor to input two time values.
    /// </summary>
    /// <remarks>
    /// <para>Two values represented as interval time values by two DateTime control each configured to use hours/minutes format.</para>
    /// <para><b>NOTE: </b>a winform datetime control accepts currenty configured short/long time pattern and it is driven by regional settings.</para>
    /// </remarks>
    class VETimeInterval : VEBase<DateTimePickerInterval>
    {
        /// <summary>
        /// Both pickers show time with seconds; the date part is not edited.
        /// </summary>
        public VETimeInterval()
        {
            control.SetDateTimeFlags(DateTimePickerInterval.DateTimeFlags.Time | DateTimePickerInterval.DateTimeFlags.Seconds);
        }
        //-------------------------------------------------------------------------------

        protected override void SetValues()
        {
            // set default times to 9 am and 7 pm
            control.StartDateTime = StrToDateTimeDef(values.Count == 2 ? values[0] : string.Empty,
                Cyronex.Utils.DateTimeUtils.Today(GD.Instance.AppSettings.TimeZoneWin).AddHours(9));
            // Start defaults to 09:00 and end to 19:00 of today in the application time zone,
            // unless exactly two values are stored; any other count uses both defaults.
            control.EndDateTime = StrToDateTimeDef(values.Count == 2 ? values[1] : string.Empty,
                Cyronex.Utils.DateTimeUtils.Today(GD.Instance.AppSettings.TimeZoneWin).AddHours(19));
        }
        //------------------------------------------------------------------------

        protected override void RetrieveValues()
        {
            // Saved in the sortable invariant pattern with today's date attached, start then end,
            // so readers must use only the time part.
            values.Add(control.StartDateTime.ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern));
            values.Add(control.EndDateTime.ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern));
        }
        //------------------------------------------------------------------------
    }
}
