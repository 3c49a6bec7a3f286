/*
 * Formats a duration given in seconds for report output, chosen by the SecondsDisplayFormat
 * property. The input is first reduced to a whole number of seconds; the selected format then
 * splits it into hours, minutes and seconds.
 */
using FastReport;
using FastReport.Format;
using FastReport.Utils;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    #region SecondsFormat class
    internal class SecondsFormat : TimeFormat
    {
        SecondsDisplayFormat secondsDisplayFormat;

        internal SecondsDisplayFormat SecondsDisplayFormat
        {
            get { return secondsDisplayFormat; }
            set { secondsDisplayFormat = value; }
        }
        public override string FormatValue(object value)
        {
            // Only int, long and float inputs are converted. Any other type leaves this at 0, so
            // the time-based formats show zero.
            long seconds = 0;
            if (value is int)
            {
                seconds = (int)value;
            }
            else if (value is long)
            {
                seconds = (long)value;
            }
            else if (value is float)
            {
                // The float is cast to long, which drops the fraction toward zero. For example,
                // 59.9 becomes 59.
                seconds = (long)((float)value);
            }

            switch (this.SecondsDisplayFormat)
            {
                case SecondsDisplayFormat.AbsoluteValue:
                    // This branch returns the original object's text, not the converted seconds,
                    // so a float keeps its fraction here.
                    return value.ToString();
                case SecondsDisplayFormat.MM_SS:
                    // Minutes are not wrapped at 60. For example, 3725 seconds gives "62:05".
                    return string.Format("{0}:{1:D2}", seconds / 60, seconds % 60);
                case SecondsDisplayFormat.HH_MM_SS:
                    // For example, 3725 seconds gives hh = 1, mm = 125 / 60 = 2 and ss = 5,
                    // printed as "1:02:05".
                    long hh = seconds / 3600;
                    long mm = (seconds % 3600) / 60;
                    long ss = seconds % 60;
                    return string.Format("{0}:{1:D2}:{2:D2}", hh, mm, ss);
                case SecondsDisplayFormat.HH_MM:
                    long hhh = seconds / 3600;
                    long mmm = (seconds % 3600) / 60;
                    return string.Format("{0}:{1:D2}", hhh, mmm);
                // A format value outside the four handled cases produces an empty cell.
                default:
                    return string.Empty;
            }
          
        }
    }
    #endregion
}
