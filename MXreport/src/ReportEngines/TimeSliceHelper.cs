/*
 * Splits each timed row into pieces that fit atomic time periods and the template's daily time
 * window, and builds or expands tables of time-of-day slots. The atomic period is the shortest
 * period among grouped time columns, or the whole date range plus a day when there are none;
 * splitting caps it at one day. Every date and time bound is read live from the template's
 * date-time restrictions through the properties at the end, so the helper keeps no state besides
 * the template.
 */
using System;
using System.Linq;
using System.Data;
using System.Diagnostics;
using DataTable = System.Data.DataTable;
using MXreport.DisplayFormats;
using Cyronex.UI;
using Cyronex.Utils;
using Cyronex.Utils.Logger;

namespace MXreport.ReportEngines
{
    public class TimeSliceHelper
    {
        /// <summary>
        /// A .NET tick is 100 ns, so this is ten million ticks per second, the same value as
        /// Constants.TicksInSecond.
        /// </summary>
        private const long ticksInSecond = 0x989680L;

        public ReportTemplate Template { get; private set; }

        public TimeSliceHelper(ReportTemplate template)
        {
            this.Template = template;
        }

        /// <summary>
        /// Returns a new table holding one row per kept piece of each source row; the source rows
        /// themselves have PeriodStart and PeriodEnd overwritten along the way.
        /// </summary>
        public SmartTable SplitTableByTimeSlices(SmartTable src)
        {
            Logger.Log();
            long block = Logger.StartBlock();

            SmartTable time_sliced_intervals = src.Clone();
            // Aliases of grouped period columns; each piece writes its rounded start into all of
            // them.
            string[] timeFields = Template.GroupedColumns.Where(c => c.Element.IsPeriodOfTime).Select(c => c.ColumnAlias).ToArray();

            long atomicPeriod = GetAtomicPeriod();
            if (atomicPeriod > Constants.SecondsPerDay)
            {
                // for now make it a day, potentially needs to be changed for specific columns
                atomicPeriod = Constants.SecondsPerDay;
            }
            try
            {
                foreach (SmartRow sr in src.Rows)
                {
                    DateTime
                        tm = (DateTime)sr[Constants.StartTime],
                        tmEnd = (DateTime)sr[Constants.EndTime];

                    // Rows that end at or before they start produce no pieces.
                    if (tmEnd <= tm)     // that may happen when requested time span is out of time frame
                        continue;

                    DateTime
                        tmHighBound = DateTime.MaxValue,
                        tmStartOfTheRow;

                    // Example with an hourly period, a row from 10:20:00 to 12:10:00 and a window
                    // of 08:00–18:00: the pieces are 10:00–10:59:59 with value 2400,
                    // 11:00–11:59:59 with 3600, and 12:00–12:10:00 with 601. Each piece is stamped
                    // with its rounded start, while PeriodStart keeps the unrounded one.
                    do
                    {
                        tmStartOfTheRow = tm;
                        sr[Constants.PeriodStart] = tm.Ticks;
                        // After this call tm holds the rounded start of the period, and
                        // tmHighBound holds its last second.
                        RoundTime(tm, atomicPeriod, out tm, out tmHighBound);     // higb and low bound of the atomic presence

                        // here we're making a presence frame boundary
                        tmHighBound = tmEnd < tmHighBound ? tmEnd : tmHighBound;

                        // Window edges become piece boundaries. With a one-day period, a row from
                        // 06:00 and a window of 08:00–18:00, the first piece ends at 07:59:59, the
                        // next runs from 08:00:00 to 18:00:00, and the next starts at 18:00:01;
                        // pieces outside the window are still emitted.
                        CheckTimeFrameBoundLow(lowTimeFrameBound, tmStartOfTheRow, ref tmHighBound);
                        CheckTimeFrameBoundHigh(highTimeFrameBound, tmStartOfTheRow, ref tmHighBound);

                        sr[Constants.PeriodEnd] = tmHighBound.Ticks;        // we need to re-assign because rounding time brakes times

                        // Counts seconds inclusively, dropping sub-second ticks: 11:00:00 to
                        // 11:59:59 gives 3599 + 1 = 3600.
                        long timeSpan = (tmHighBound.Ticks - tmStartOfTheRow.Ticks) / ticksInSecond + 1;

                        
                        // A piece is kept only when its rounded start date is not before the begin
                        // date and its end date is not after the end date; a skipped piece still
                        // advances the loop.
                        if (tm.Date >= beginDate.Date && tmHighBound.Date <= endDate.Date)
                        {
                            SmartRow smartRow = time_sliced_intervals.Rows.Add(sr.ItemList);
                            SetTimeFieldValues(smartRow, tm, tmHighBound, timeFields, timeSpan);
                        }

                        // The next piece starts one second after this one ends, and the loop stops
                        // once a piece reaches the row's end.
                        tm = tmHighBound.AddSeconds(1);
                    }
                    while (tmHighBound < tmEnd);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                throw ex;
            }

            Logger.Trace(String.Format("lowTimeFrameBound: {0}, highTimeFrameBound: {1}", lowTimeFrameBound.ToLongTimeString(), highTimeFrameBound.ToLongTimeString()));
            Logger.DoneBlock(block);
            return time_sliced_intervals;
        }

        /// <summary>
        /// Builds a one-column table of slot start times in the daily window, spaced by the period
        /// length in minutes. It returns null when the format is not a period format or its period
        /// exceeds an hour.
        /// </summary>
        public SmartTable GetTimeSlicesTable(string colName, DisplayFormat periodType)
        {
            long block = Logger.StartBlock();
            SmartTable dt = new SmartTable();
            dt.TableName = "time-slices.xml";
            long seconds =
                GetSecondsForPeriod(periodType, DateTime.Now);
            dt.Columns.Add(new DataColumn(colName, typeof(DateTime)));
            object[] values = new object[dt.Columns.Count];

            IPeriodDisplayFormatter formatter = DisplayFormatManager.GetFormatter(periodType) as IPeriodDisplayFormatter;
            if (formatter == null)
                return null;
            int timeInMinutes = (int)formatter.GetSecondsForPeriod(DateTime.Now) / 60;
            if (timeInMinutes > 60) // we are not working with any period bigger then hour right now
                return null;
            int cntTimePeriods = 0;
            // Counts whole hours from the window start to its end, wrapping past midnight: a
            // window from hour 22 to hour 2 gives 2 + (24 - 22) = 4. Equal hours give 0, so only
            // one hour is walked.
            if (lowTimeFrameBound.Hour < highTimeFrameBound.Hour)
                cntTimePeriods = highTimeFrameBound.Hour - lowTimeFrameBound.Hour;
            else if (lowTimeFrameBound.Hour > highTimeFrameBound.Hour)
                cntTimePeriods = highTimeFrameBound.Hour + (24 - lowTimeFrameBound.Hour);
            int hour = lowTimeFrameBound.Hour;

            // The loop walks cntTimePeriods + 1 hours, so the end hour is included, but in that
            // hour only minutes before the end minute produce slots.
            for (int curTimePeriod = 0; curTimePeriod <= cntTimePeriods; curTimePeriod++)
            {
                int minute = 0;
                while (minute < (hour == highTimeFrameBound.Hour ? highTimeFrameBound.Minute : 60))
                {
                    // Slots are aligned to minute 0 of each hour. In the first hour, slots ending
                    // before the window's start minute are skipped, and one that overlaps it is
                    // kept. Example: 15-minute slots and a window of 08:10–10:30 give 08:00,
                    // 08:15, 08:30, 08:45, then four slots in hour 9, then 10:00 and 10:15.
                    if (hour == lowTimeFrameBound.Hour
                        && (minute + timeInMinutes - 1 < lowTimeFrameBound.Minute))
                    {
                        minute += timeInMinutes;
                        continue;
                    }
                    // All slots share one fixed date, so only their time of day differs; to
                    // compare equal with them in JoinTimeSliceTable, values must carry that same
                    // date.
                    values[0] = new DateTime(1902, 1, 1, hour, minute, 0);
                    dt.Rows.Add(values);
                    minute += timeInMinutes;
                }
                hour++;
                if (hour == 24)
                {
                    hour = 0;
                }
            }
            Logger.DoneBlock(block);
            return dt;
        }

        /// <summary>
        /// Replaces dest with a copy that has an extra slot column, filled forward. Each dest row
        /// whose first value equals a slot time is repeated for that slot and for every following
        /// slot until another dest row matches.
        /// </summary>
        public void JoinTimeSliceTable(ref SmartTable dest, ReportColumn column)
        {
            DisplayFormat df = column.DisplayFormat;
            SmartTable tsTable = GetTimeSlicesTable(column.ColumnAlias, df);
            // A missing or column-less dest is replaced by the slot table itself, which may be
            // null; a missing slot table leaves a non-empty dest unchanged.
            if (dest == null || dest.Columns.Count == 0)
            {
                dest = tsTable;
                return;
            }
            if (tsTable == null)
                return;
            SmartTable result = dest.Clone();
            result.Columns.Add(column.ColumnAlias, typeof(DateTime));
            int ts = 0;
            SmartRow destRow = null;
            foreach (SmartRow dRow in dest.Rows)
            {
                // Example: slots 08:00, 08:15, 08:30, 08:45 and rows A (08:00) and B (08:30) yield
                // A@08:00, A@08:15, B@08:30, B@08:45. Slots before the first match are dropped.
                // The last row takes all remaining slots, and a row matching no remaining slot
                // lets the previous row take them all.
                while (ts < tsTable.Rows.Count && (destRow != dRow || dRow == dest.Rows[dest.Rows.Count - 1]))
                {
                    if (dRow[0].Equals(tsTable.Rows[ts][column.ColumnAlias]))
                    {
                        destRow = dRow;
                    }
                    if (destRow != null)
                    {
                        result.Rows.Add(destRow.ItemList);
                        result.Rows.Last()[column.ColumnAlias] = tsTable.Rows[ts][column.ColumnAlias];
                    }
                    ++ts;
                }
            }
            dest = result;
        }

        /// <summary>
        /// Removes duplicate rows by selectFields. When a slot table is given, it inserts a
        /// DateTime column for each grouped time-slice column at that column's position. It then
        /// appends, for each row present at that point, one copy per slot row, with the slot values
        /// written into the columns of the same names.
        /// </summary>
        public void DistinctWithTimeSlices(SmartTable sourceTable, string selectFields, SmartTable timeSlicesTable)
        {
            long block = Logger.StartBlock();
            sourceTable.Distinct(selectFields);
            if (timeSlicesTable == null || timeSlicesTable.Columns.Count == 0)
                return;
            for (int i = 0; i < Template.GroupedColumns.Count; i++)
            {
                if (Template.GroupedColumns[i].Element.IsTimeSlice)
                {
                    DataColumn column = new DataColumn(Template.GroupedColumns[i].ColumnAlias, typeof(DateTime));
                    sourceTable.Columns.Insert(column, i);
                }
            }
            int columnCount = sourceTable.Columns.Count;
            // The rows are snapshotted first, so copies appended below are not visited by the
            // loop.
            SmartRow[] oldRows = sourceTable.Rows.ToArray();
            foreach (SmartRow oldRow in oldRows)
            {
                foreach (SmartRow slice in timeSlicesTable.Rows)
                {
                    for (int i = 0; i < timeSlicesTable.Columns.Count; i++)
                    {
                        // Slot values are written into the original row before it is copied, so
                        // the original ends up holding the last slot's values.
                        oldRow[timeSlicesTable.Columns[i].ColumnName] = slice[i];
                    }
                    sourceTable.Rows.Add(oldRow.ItemList);
                }
            }
            Logger.DoneBlock(block);
        }

        /// <summary>
        /// If a piece starts before the window's start time of day and ends after it, its end
        /// becomes one second before that time, on the end's date.
        /// </summary>
        private void CheckTimeFrameBoundLow(DateTime bound, DateTime tmStart, ref DateTime tmEndMax)
        {
            if (tmStart.TimeOfDay < bound.TimeOfDay 
                && tmEndMax.TimeOfDay > bound.TimeOfDay)
            {
                tmEndMax = new DateTime(tmEndMax.Year, tmEndMax.Month, tmEndMax.Day, bound.Hour, bound.Minute, bound.Second);
                tmEndMax = tmEndMax.AddSeconds(-1);
            }
        }

        /// <summary>
        /// If a piece starts at or before the window's end time of day and ends after it, its end
        /// becomes exactly that time, on the end's date.
        /// </summary>
        private void CheckTimeFrameBoundHigh(DateTime bound, DateTime tmStart, ref DateTime tmEndMax)
        {
            if (tmStart.TimeOfDay <= bound.TimeOfDay 
                && tmEndMax.TimeOfDay > bound.TimeOfDay)
            {
                tmEndMax = new DateTime(tmEndMax.Year, tmEndMax.Month, tmEndMax.Day, bound.Hour, bound.Minute, bound.Second);
            }
        }

        /// <summary>
        /// Period length in seconds from the format's formatter, or 0 when the format has no period
        /// formatter.
        /// </summary>
        private long GetSecondsForPeriod(DisplayFormat periodType, DateTime dt)
        {
            IDisplayFormatter dispFormatter = DisplayFormatManager.GetFormatter(periodType);
            if (dispFormatter is IPeriodDisplayFormatter)
                return (dispFormatter as IPeriodDisplayFormatter).GetSecondsForPeriod(dt);
            return 0;
        }

        /// <summary>
        /// Stamps a piece with its start, its end, and its inclusive second count in Value, and
        /// writes the start into each grouped period column.
        /// </summary>
        private void SetTimeFieldValues(SmartRow r, DateTime startTime, DateTime endTime, string[] timeFields, long value)
        {
            r[Constants.StartTime] = startTime;
            r[Constants.EndTime] = endTime;
            r[Constants.Value] = value;
            foreach (string tf in timeFields)
                r[tf] = startTime;
        }

        /// <summary>
        /// calculates high and low bounds for particular time based on report period
        /// </summary>
        private static void RoundTime(DateTime t, long seconds, out DateTime lowBound, out DateTime highBound)
        {
            // Seconds are counted from DateTime.MinValue, which lines up with midnight for periods
            // that divide a day, and t's fraction of a second carries into both bounds. Example:
            // 10:20:00 with 3600 leaves 1200, giving bounds 10:00:00 and 10:59:59. A zero period
            // makes the modulo throw DivideByZeroException.
            DateTime tm = t;
            long leftsec = (tm.Ticks / ticksInSecond) % seconds;
            highBound = tm.AddSeconds(seconds - leftsec - 1);
            lowBound = tm.AddSeconds(-leftsec);
        }

        /// <summary>
        /// calculates non-zero atomic time period, which is minimal time value in available time and date columns of result table
        /// </summary>
        private long GetAtomicPeriod()     // since we use seconds in one day is 86400
        {
            // Shortest period among grouped period columns; a column whose format has no period
            // formatter contributes 0.
            long[] periods = Template.GroupedColumns.Where(c => c.Element.IsPeriodOfTime)
                .Select(c => GetSecondsForPeriod(c.Element.SupportedFormats, DateTime.Now)).ToArray();

            // With no grouped period column, the period spans the whole date range plus a day:
            // begin and end dates 30 days apart give 31 × 86400 = 2,678,400 seconds.
            if (periods != null && periods.Length > 0)
            {
                return periods.Min();
            }

            // time-slice not defined
            return (long)((endDate - beginDate).TotalSeconds + TimeSpan.FromDays(1).TotalSeconds);
        }

        /// <summary>
        /// When the atomic period spans at least a day, each whole day counts only the window's
        /// seconds. A window of 08:00–18:00 gives 36001 per day, so a 31-day period yields
        /// 1,116,031; shorter periods are returned unchanged.
        /// </summary>
        public long GetTotalSecondsPerRow()
        {
            long seconds = GetAtomicPeriod();
            long days = seconds / Constants.SecondsPerDay;
            if (days > 0)
            {
                int totalDailySeconds = (int)(highTimeFrameBound - lowTimeFrameBound).TotalSeconds + 1;
                seconds = days * totalDailySeconds;
            }
            return seconds;
        }

        /// <summary>
        /// Like GetTotalSecondsPerRow but for a single day: a period of a day or more becomes the
        /// window length, and a zero period falls back to one day.
        /// </summary>
        public long GetTimeFramePeriod()
        {
            long seconds = GetAtomicPeriod();
            long days = seconds / Constants.SecondsPerDay;
            if (days > 0)
            {
                seconds = (int)(highTimeFrameBound - lowTimeFrameBound).TotalSeconds + 1;
            }
            if (seconds == 0)
                seconds = Constants.SecondsPerDay;
            return seconds;
        }

        #region convenient properties

        /// <summary>
        /// These read the template's restrictions on each access, so later changes are seen at
        /// once.
        /// </summary>
        public DateTime beginDate
        {
            get { return Template.DateTimeRestrictions.StartDate; }
        }

        public DateTime endDate
        {
            get { return Template.DateTimeRestrictions.EndDate; }
        }

        public DateTime lowTimeFrameBound
        {
            get { return Template.DateTimeRestrictions.StartTime; }
        }

        public DateTime highTimeFrameBound
        {
            get { return Template.DateTimeRestrictions.EndTime; }
        }

        #endregion
    }
}
