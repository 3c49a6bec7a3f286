/*
 * Edits one duration as a time of day in an up-down picker. The first stored string is parsed with
 * the picker's MinDate as fallback, and the value is saved as text.
 */
using System.Globalization;
using System.Windows.Forms;

namespace MXreport.ValueEditors
{
    /// <summary>
    /// Value editor to manage DURATION value string formatted as hh:mm:ss.
    /// </summary>
    class VEDurationTime : VEBase<System.Windows.Forms.DateTimePicker>
    {
        public VEDurationTime()
        {
            control.Format = DateTimePickerFormat.Custom;
            // HH is the 24-hour clock, so the largest duration that fits is 23:59:59.
            control.CustomFormat = "HH:mm:ss";
            control.ShowUpDown = true;
        }
        //-------------------------------------------------------------------------

        protected override void SetValues()
        {
            control.Value = StrToDateTimeDef(values.Count > 0 ? values[0] : string.Empty,
                control.MinDate);
        }
        //-------------------------------------------------------------------------

        protected override void RetrieveValues()
        {
            // Invariant "T" gives HH:mm:ss, matching the display; 1 h 5 min 9 s is saved as
            // 01:05:09.
            values.Add(control.Value.ToString("T", DateTimeFormatInfo.InvariantInfo));
        }
    }
}
