/*
 * Lays two date-time pickers side by side with an "and" label between them in a flow panel that
 * does not wrap, and formats both pickers identically from a combination of flags.
 * SetDateTimeFlags builds one custom format string and applies it to both pickers, and the
 * constructor calls it with Date alone, so a new control shows a date range. The public properties
 * read and write the pickers' values directly.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace MXreport.ValueEditors
{
    /// <summary>
    /// Two pickers, start and end, showing the date and/or time parts chosen by SetDateTimeFlags.
    /// </summary>
    public class DateTimePickerInterval : UserControl
    {
        /// <summary>
        /// Seconds only counts together with Time, because ":ss" is appended only inside the Time
        /// branch.
        /// </summary>
        [Flags]
        public enum DateTimeFlags { Date = 1, Time = 2, Seconds = 4 }

        readonly DateTimePicker start = new DateTimePicker { Width = 150 };
        readonly DateTimePicker end = new DateTimePicker { Width = 150 };

        public DateTimePickerInterval()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            panel.Controls.AddRange(new Control[] { start, new Label { Text = "and", AutoSize = true, Anchor = AnchorStyles.Left }, end });
            Controls.Add(panel);
            // One picker row plus a small margin is enough, because the panel never wraps.
            Height = start.Height + 6;
            SetDateTimeFlags(DateTimeFlags.Date);
        }

        public void SetDateTimeFlags(DateTimeFlags flags)
        {
            var f = DateTimeFormatInfo.CurrentInfo;
            string format = (flags & DateTimeFlags.Date) != 0 ? f.ShortDatePattern : "";
            // With Date|Time|Seconds and a short date pattern "M/d/yyyy", the format is "M/d/yyyy
            // HH:mm:ss". With Time alone, " HH:mm" is trimmed to "HH:mm". With Date alone, the
            // format is just the pattern.
            if ((flags & DateTimeFlags.Time) != 0)
                format = (format + " HH:mm" + ((flags & DateTimeFlags.Seconds) != 0 ? ":ss" : "")).Trim();
            foreach (var p in new[] { start, end })
            {
                // CustomFormat only takes effect while Format is Custom.
                p.Format = DateTimePickerFormat.Custom;
                p.CustomFormat = format;
                // Without a date part a calendar drop-down makes no sense.
                p.ShowUpDown = (flags & DateTimeFlags.Date) == 0;
            }
        }

        public DateTime StartDateTime { get { return start.Value; } set { start.Value = value; } }
        public DateTime EndDateTime { get { return end.Value; } set { end.Value = value; } }
        /// <summary>
        /// Only the start picker's minimum is exposed.
        /// </summary>
        public DateTime MinDate { get { return start.MinDate; } }
    }
}
