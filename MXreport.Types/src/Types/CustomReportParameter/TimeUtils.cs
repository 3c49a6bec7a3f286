/*
 * Turns a DateInterval into a start and end date, both counted from the current day in the given
 * time zone as reported by DateTimeUtils.Today. "To date" intervals end today. The "last" calendar
 * intervals step back one day from the start of the current period and then take that earlier
 * period's start. The rolling Last2/3/7Days intervals end yesterday. DateSpanParameter calls this
 * from its interval constructor and SetInterval, so the dates depend on when the call happens.
 */
using System;
using Cyronex.Utils;

namespace MXreport.Types.CustomReportParameter
{
    /// <summary>
    /// converts DateInterval into a start/end date pair
    /// </summary>
    public static class TimeUtils
    {
        public static Tuple<DateTime, DateTime> GetInterval(DateInterval interval, TimeZoneInfo timeZone)
        {
            var today = DateTimeUtils.Today(timeZone);
            switch (interval)
            {
                case DateInterval.YearToDate:
                    {
                        // Year to date runs from the first day of the current year through today.
                        return new Tuple<DateTime, DateTime>(new DateTime(today.Year, 1, 1), today);
                    }
                case DateInterval.MonthToDate:
                    {
                        return new Tuple<DateTime, DateTime>(
                            DateTimeUtils.GetFirstDayOfMonth(today),
                            today);
                    }
                case DateInterval.WeekToDate:
                    {
                        return new Tuple<DateTime, DateTime>(
                            DateTimeUtils.GetFirstDayOfWeek(today),
                            today);
                    }
                case DateInterval.LastYear:
                    {
                        DateTime lastYear = DateTimeUtils.GetFirstDayOfYear(today);
                        // The day before the current year's first day is the last day of the
                        // previous year and becomes the end; the first day of that year becomes
                        // the start.
                        lastYear = lastYear.AddDays(-1);
                            return new Tuple<DateTime, DateTime>(
                            DateTimeUtils.GetFirstDayOfYear(lastYear),
                            lastYear);
                    }
                case DateInterval.LastMonth:
                    {
                        DateTime lastMonth = DateTimeUtils.GetFirstDayOfMonth(today);
                        // For example, in March the day before the 1st is the last day of February
                        // (the 28th or 29th), and the range starts on February 1st.
                        lastMonth = lastMonth.AddDays(-1);
                        return new Tuple<DateTime, DateTime>(
                            DateTimeUtils.GetFirstDayOfMonth(lastMonth),
                            lastMonth);
                    }
                case DateInterval.LastWeek:
                    {
                        DateTime lastWeek = DateTimeUtils.GetFirstDayOfWeek(today);
                        // Ends the day before the current week starts and begins on the first day
                        // of that earlier week. Which weekday begins a week is decided by
                        // DateTimeUtils.GetFirstDayOfWeek.
                        lastWeek = lastWeek.AddDays(-1);
                        return new Tuple<DateTime, DateTime>(
                            DateTimeUtils.GetFirstDayOfWeek(lastWeek),
                            lastWeek);
                    }
                case DateInterval.Yesterday:
                    {
                        // Start and end are the same day, so the range covers one day.
                        DateTime yesterday = today.AddDays(-1);
                        return new Tuple<DateTime, DateTime>(
                            yesterday, yesterday);
                    }
                case DateInterval.Today:
                    {
                        return new Tuple<DateTime, DateTime>(today, today);
                    }
                case DateInterval.Last7Days:
                    {
                        // Excludes today: with today on day 10 of a month, the range is day 3
                        // through day 9, which is seven days.
                        return new Tuple<DateTime,DateTime>(today.AddDays(-7), today.AddDays(-1));
                    }
                case DateInterval.Last3Days:
                    {
                        // With today on day 10, this gives day 7 through day 9.
                        return new Tuple<DateTime, DateTime>(today.AddDays(-3), today.AddDays(-1));
                    }
                case DateInterval.Last2Days:
                    {
                        // With today on day 10, this gives day 8 through day 9.
                        return new Tuple<DateTime, DateTime>(today.AddDays(-2), today.AddDays(-1));
                    }
                default:
                    // DateInterval values without a case here are rejected with an exception.
                    throw new ReportBuilderException("Not supported interval: "+interval.ToString());
            }
        }
    }
}
