using System;
using System.Collections.Generic;
using System.Linq;

namespace MXreport.ReportEngines
{
    /// <summary>
    /// The Interval is defined by its bounds.
    /// The start should be not greater than the end.
    /// </summary>
    struct Interval
    {
        /// <summary>
        /// Number of ticks between the beginning of January 1, 0001 and start time to be displayed
        /// </summary>
        internal long start;
        /// <summary>
        /// Number of ticks between the beginning of January 1, 0001 and end time to be displayed
        /// </summary>
        internal long end;

        /// <summary>
        /// The separator is a minus sign, so a negative bound would split into extra parts and make
        /// TryParse fail.
        /// </summary>
        private const char Separator = '-';
        /// <summary>
        /// Empty interval has both boundaries empty and means that all the time should be shown
        /// </summary>
        internal static Interval Empty = new Interval(0, 0);

        internal Interval(long start, long end)
        {
            this.start = start;
            this.end = end;
        }

        internal Interval(DateTime start, DateTime end)
        {
            this.start = start.Ticks;
            this.end = end.Ticks;
        }

        internal Interval Clone()
        {
            return new Interval(start, end);
        }

        /// <summary>
        /// Empty interval has both boundaries equal 0 and means that all the time should be shown
        /// </summary>
        /// <returns>Whether start and end are both equal 0</returns>
        internal bool IsEmpty()
        {
            // Both bounds are tick counts, so (0, 0) cannot be a real interval and serves as the
            // "show everything" marker; it is also used to mark removed entries.
            return start == 0 && end == 0;
        }

        private static long Min(long start, long end)
        {
            if (start < end)
                return start;
            return end;
        }

        private static long Max(long start, long end)
        {
            if (start > end)
                return start;
            return end;
        }

        public override string ToString()
        {
            return start.ToString() + Separator + end.ToString();
        }

        internal static bool TryParse(string s, out Interval interval)
        {
            interval = Empty;
            // Exactly one separator is accepted, e.g. "100-200"; on any failure the result stays
            // Empty.
            var bounds = s.Split(Separator);
            if (bounds.Length != 2)
                return false;
            if (!long.TryParse(bounds[0], out long start))
                return false;
            if (!long.TryParse(bounds[1], out long end))
                return false;
            interval.end = end;
            interval.start = start;
            return true;
        }
    }

    /// <summary>
    /// This class allows calculating resulting list of intervals after several operations, for example, first subtracting away downtimes and then showing only runtimes. 
    /// Use Assign to initialize intervals with user-defined intervals and Conjunction to return a minimum set of merged intervals.
    /// </summary>
    class IntervalCollection : List<Interval>
    {
        internal IntervalCollection(int capacity) : base(capacity)
        {
        }

        internal IntervalCollection(IntervalCollection src) : base(src)
        {
        }

        internal IntervalCollection()
        {
        }

        internal IntervalCollection Clone()
        {
            var ic = new IntervalCollection();
            foreach (var i in this)
            {
                ic.Add(i.Clone());
            }
            return ic;
        }

        /// <summary>
        /// Returns an aggregate time span that is the sum of all interval overlap lengths in seconds
        /// </summary>
        internal long GetIntervalsSummary()
        {
            long totalLengthInSeconds = 0;
            foreach (var interval in this)
            {
                // Bounds are inclusive to the second, so one second is added per interval: 0 to
                // 20,000,000 ticks counts as 3 seconds, not 2.
                totalLengthInSeconds += ((interval.end - interval.start) / Constants.TicksInSecond) + 1;
            }
            return totalLengthInSeconds;
        }

        internal void MergeIntervals(List<Interval> intervals)
        {

        }

        internal void SubstractIntervals(List<Interval> intervals2)
        {
            // Pieces added while splitting an interval are appended and visited later by this same
            // loop, so they are also checked against every subtracted interval.
            for (int i = 0; i < Count; i++)
            {
                var interval1 = this[i];
                foreach (var interval2 in intervals2)
                {
                    if (interval2.start <= interval1.start && interval2.end >= interval1.end)
                    {
                        // Fully covered intervals are zeroed instead of removed so indexes stay
                        // valid during the loop; the zeroed entries are removed afterwards.
                        this[i] = new Interval(0, 0);
                        break;
                    }
                    if (interval2.start > interval1.start && interval2.end < interval1.end)
                    {
                        this[i] = new Interval(0, 0);
                        Add(new Interval(interval1.start, interval2.start));
                        Add(new Interval(interval2.end, interval1.end));
                        break;
                    }
                    if (interval2.start <= interval1.start && interval2.end >= interval1.start)
                    {
                        // Bounds are inclusive, so the remaining part starts one second after the
                        // subtracted end and does not share a second with it.
                        this[i] = new Interval(interval2.end + TimeSpan.TicksPerSecond, interval1.end);
                        interval1 = this[i];
                    }
                    else if (interval2.end >= interval1.end && interval2.start <= interval1.end)
                    {
                        this[i] = new Interval(interval1.start, interval2.start - TimeSpan.TicksPerSecond);
                        interval1 = this[i];
                    }
                }
            }
            // Removal runs backwards so earlier indexes do not move while entries are deleted.
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i].IsEmpty())
                {
                    RemoveAt(i);
                }
            }
            Assign(GetIntervalConjunction(this));
        }

        internal void Assign(IntervalCollection src)
        {
            Clear();
            if (src.Count > 0)
            {
                AddRange(src.Select(x => x.Clone()));
            }
        }

        internal void Conjunction()
        {
            Assign(GetIntervalConjunction(this));
        }

        /// <summary>
        /// Sorts and performs union of all intervals removing all overlapping ranges into larger ranges
        /// </summary>
        /// <param name="intervals">List of intervals to be conjuncted</param>
        internal static IntervalCollection GetIntervalConjunction(IntervalCollection intervals)
        {
            var result = new IntervalCollection(intervals.Count);
            foreach (var interval in intervals)
            {
                var index = -1;
                for (int i = 0; i < result.Count; i++)
                {
                    // Two intervals overlap when the later start is not after the earlier end;
                    // touching bounds, such as 5-10 and 10-20, also merge.
                    if (Math.Max(interval.start, result[i].start) <= Math.Min(interval.end, result[i].end))
                    {
                        index = i;
                        break;
                    }
                }
                if (index != -1)
                {
                    result[index] = new Interval(Math.Min(interval.start, result[index].start), Math.Max(interval.end, result[index].end));
                }
                else
                {
                    result.Add(interval);
                }
            }
            // One pass can leave overlapping results depending on input order, so merging repeats
            // until a pass merges nothing.
            if (intervals.Count != result.Count)
            {
                result = GetIntervalConjunction(result);
            }

            return result;
        }

        internal static IntervalCollection Union(IntervalCollection intervals1, IntervalCollection intervals2)
        {
            IntervalCollection result = new IntervalCollection(intervals1);
            result.AddRange(intervals2);
            return GetIntervalConjunction(result);
        }
    }
}
