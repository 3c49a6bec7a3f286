using System;
using System.Collections.Generic;
using System.Globalization;
using Cyronex.Utils;

namespace MXreport.DisplayFormats
{
    /// <summary>
    /// One formatter per DisplayFormat member. Period formats (Date, DayOfWeek, Week, Month, Year,
    /// the time slices) first round a DateTime down to the start of its period, so equal periods
    /// group together; time slices keep only the time of day on the fixed date 1902-01-01, the
    /// date TimeSliceHelper gives its slice rows.
    /// </summary>
    public static class DisplayFormatManager
    {
        class Formatter : IDisplayFormatter
        {
            internal Func<object, bool> Check = v => v is DateTime;
            internal Func<object, object> Process;
            internal Func<object, string> Text;

            public bool CheckType(ref object value) { return Check(value); }

            public bool ProcessValue(ref object value)
            {
                if (Process == null)
                    return false;
                object result = Process(value);
                bool changed = !result.Equals(value);
                value = result;
                return changed;
            }

            public string GetFormattedValue(object value) { return Text(value); }
        }

        class PeriodFormatter : Formatter, IPeriodDisplayFormatter
        {
            internal Func<DateTime, long> Seconds;
            public long GetSecondsForPeriod(DateTime dt) { return Seconds(dt); }
        }

        static readonly DateTime SliceDate = new DateTime(1902, 1, 1);
        // A Monday: day-of-week values are kept as the matching day of this week.
        static readonly DateTime WeekBase = new DateTime(1900, 1, 1);

        static Formatter DateText(string format)
        {
            return new Formatter { Text = v => ((DateTime)v).ToString(format) };
        }

        static PeriodFormatter Slice(int minutes)
        {
            return new PeriodFormatter
            {
                Seconds = dt => minutes * 60,
                Process = v => SliceDate.Add(TimeSpan.FromMinutes(((int)((DateTime)v).TimeOfDay.TotalMinutes) / minutes * minutes)),
                Text = v => ((DateTime)v).ToString("HH:mm") + " - " + ((DateTime)v).AddMinutes(minutes).ToString("HH:mm")
            };
        }

        static DateTime WeekStart(DateTime dt)
        {
            return dt.Date.AddDays(-(((int)dt.DayOfWeek + 6) % 7));
        }

        static string CadPart(object v, int part)
        {
            string[] parts = v.ToString().Split('\x01');
            return parts.Length > part ? parts[part] : part == 0 ? parts[0] : string.Empty;
        }

        static readonly Dictionary<DisplayFormat, Formatter> formatters = new Dictionary<DisplayFormat, Formatter>
        {
            { DisplayFormat.DateTime, DateText("g") },
            { DisplayFormat.DateTimeWithSecs, DateText("G") },
            { DisplayFormat.Time, DateText("t") },
            { DisplayFormat.TimeWithSecs, DateText("T") },
            { DisplayFormat.ISO8601, DateText("yyyy-MM-ddTHH:mm:ss") },
            { DisplayFormat.Date, new PeriodFormatter { Seconds = dt => ReportEngines.Constants.SecondsPerDay, Process = v => ((DateTime)v).Date, Text = v => ((DateTime)v).ToString("d") } },
            { DisplayFormat.DayOfWeek, new PeriodFormatter { Seconds = dt => ReportEngines.Constants.SecondsPerDay,
                Process = v => WeekBase.AddDays(((int)((DateTime)v).DayOfWeek + 6) % 7),
                Text = v => CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(((DateTime)v).DayOfWeek) } },
            { DisplayFormat.Week, new PeriodFormatter { Seconds = dt => 7 * ReportEngines.Constants.SecondsPerDay, Process = v => WeekStart((DateTime)v),
                Text = v => "Week of " + ((DateTime)v).ToString("d") } },
            { DisplayFormat.Month, new PeriodFormatter { Seconds = dt => DateTime.DaysInMonth(dt.Year, dt.Month) * ReportEngines.Constants.SecondsPerDay,
                Process = v => new DateTime(((DateTime)v).Year, ((DateTime)v).Month, 1), Text = v => ((DateTime)v).ToString("MMMM yyyy") } },
            { DisplayFormat.Year, new PeriodFormatter { Seconds = dt => (DateTime.IsLeapYear(dt.Year) ? 366 : 365) * ReportEngines.Constants.SecondsPerDay,
                Process = v => new DateTime(((DateTime)v).Year, 1, 1), Text = v => ((DateTime)v).ToString("yyyy") } },
            { DisplayFormat.Hour, Slice(60) },
            { DisplayFormat.HalfHour, Slice(30) },
            { DisplayFormat.QuarterHour, Slice(15) },
            { DisplayFormat.Min10, Slice(10) },
            // Durations come as seconds or as a TimeSpan; shown as h:mm:ss, hours not wrapped at 24.
            { DisplayFormat.Duration, new Formatter { Check = v => v is TimeSpan || v is IConvertible && !(v is string) && !(v is DateTime),
                Text = v => {
                    var ts = v is TimeSpan t ? t : TimeSpan.FromSeconds(Convert.ToDouble(v));
                    return string.Format("{0}:{1:mm\\:ss}", (long)ts.TotalHours, ts);
                } } },
            { DisplayFormat.GlobalCallId, new Formatter { Check = v => v is long || v is int || v is ulong,
                Text = v => GCID.ToString(Convert.ToInt64(v)) } },
            // CAD values arrive as "value\x01description".
            { DisplayFormat.CADValue, new Formatter { Check = v => v is string, Text = v => CadPart(v, 0) } },
            { DisplayFormat.CADDescription, new Formatter { Check = v => v is string, Text = v => CadPart(v, 1) } },
            { DisplayFormat.CADValueDescription, new Formatter { Check = v => v is string,
                Text = v => string.IsNullOrEmpty(CadPart(v, 1)) ? CadPart(v, 0) : CadPart(v, 0) + " - " + CadPart(v, 1) } },
        };

        /// <summary>The formatter of a single format; null for None and the combined masks.</summary>
        public static IDisplayFormatter GetFormatter(DisplayFormat format)
        {
            Formatter f;
            return formatters.TryGetValue(format, out f) ? f : null;
        }

        /// <summary>Rounds the value as the format needs; true when the value was changed.</summary>
        public static bool PreprocessData(ref object value, DisplayFormat format)
        {
            IDisplayFormatter f = GetFormatter(format);
            return f != null && f.CheckType(ref value) && f.ProcessValue(ref value);
        }

        /// <summary>The display text; values of another type (and nulls) show as their plain text.</summary>
        public static string Format(object value, DisplayFormat format)
        {
            IDisplayFormatter f = GetFormatter(format);
            return f != null && f.CheckType(ref value) ? f.GetFormattedValue(value) : Convert.ToString(value);
        }
    }
}
