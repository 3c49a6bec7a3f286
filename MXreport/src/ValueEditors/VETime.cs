/*
 * Edits a single time in an up-down picker shown with the current culture's short time pattern.
 * The fallback is the current time in the configured time zone.
 */
using System.Globalization;
using System.Windows.Forms;

namespace MXreport.ValueEditors
{
    /// <summary>
    /// Editor to show/edit single time values consisted of hours and minutes.
    /// </summary>
    class VETime : VEBase<System.Windows.Forms.DateTimePicker>
    {
        public VETime()
        {
            control.Format = DateTimePickerFormat.Custom;
            // Display follows regional settings, while RetrieveValues saves in invariant form.
            control.CustomFormat = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
            control.ShowUpDown = true;
        }

        protected override void SetValues()
        {
            control.Value = StrToDateTimeDef(values.Count > 0 ? values[0] : string.Empty,
                Cyronex.Utils.DateTimeUtils.Now(GD.Instance.AppSettings.TimeZoneWin));
        }
        //-------------------------------------------------------------------------

        protected override void RetrieveValues()
        {
            // The sortable pattern also saves the date and the seconds, which the short-time
            // display hides.
            values.Add(control.Value.ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern));
        }
    }
}
