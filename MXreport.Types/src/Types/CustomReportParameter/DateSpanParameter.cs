/*
 * Holds a report's date range. The range is either fixed by explicit start and end dates or
 * derived from a named DateInterval, which TimeUtils.GetInterval resolves in a given time zone.
 * The isInterval flag records which of the two sources the current dates came from. Assigning
 * either date through its property clears that flag, while SetInterval sets it again and
 * recomputes both dates. Visitors reach the concrete type through Accept.
 */
using System;
using Cyronex.Utils;

namespace MXreport.Types.CustomReportParameter
{
    /// <summary>
    /// Represents user chosen range: startDate/endDate
    /// or interval by DateInterval: 
    ///                Today, Yesterday,
    ///                LastWeek/WeekToDate, LastMonth/MonthToDate,
    ///                LastYear/YearToDate
    /// </summary>
    public class DateSpanParameter : Parameter
    {
        /// <summary>
        /// This field is public, so code that reads and writes it directly bypasses the StartDate
        /// setter. That keeps any time part and does not clear isInterval.
        /// </summary>
        public DateTime startDate;

        public DateSpanParameter(string name, DateInterval interval, TimeZoneInfo timeZone) :
            base(name)
        {
            // Item1 is the start and Item2 the end of the resolved range.
            var intervalP = TimeUtils.GetInterval(interval, timeZone);
            startDate = intervalP.Item1;
            endDate = intervalP.Item2;
            dateInterval = interval;
            isInterval = true;
        }

        public DateSpanParameter(string name, DateTime startDate, DateTime endDate) :
            base(name)
        {
            // Arguments may arrive in either order. For example, (10th, 5th) passes through
            // DateTimeUtils.Min and Max, and .Date drops any time of day. isInterval stays at its
            // default of false.
            this.startDate = DateTimeUtils.Min(startDate,endDate).Date;
            this.endDate = DateTimeUtils.Max(startDate, endDate).Date;
        }
        
        public DateTime StartDate
        {
            get { return startDate; }
            // A manual date means the range no longer follows the interval, so the flag drops
            // while dateInterval keeps its old value. Check IsInterval before reading Interval.
            set { startDate = value.Date; isInterval = false; }
        }
        
        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value.Date; isInterval = false; }
        }

        public bool IsInterval
        {
            get { return isInterval; }
        }
        
        public DateInterval Interval
        {
            get { return dateInterval; }
        }

        /// <summary>
        /// Recomputes from the current day in timeZone, so calling it later can yield different
        /// dates for the same interval.
        /// </summary>
        public void SetInterval(DateInterval interval, TimeZoneInfo timeZone)
        {
            var intervalP = TimeUtils.GetInterval(interval, timeZone);
            startDate = intervalP.Item1;
            endDate = intervalP.Item2;
            dateInterval = interval;
            isInterval = true;
        }

        //------------------------------------------------------

        override public bool IsValid()
        {
            // The explicit-dates constructor orders its inputs, but the StartDate/EndDate setters
            // or the public field can leave start after end.
            return startDate <= endDate;
        }

        override public void Accept(IParameterVisitor visitor)
        {
            visitor.Visit(this);
        }

        override public string ToString()
        {
            // The interval text is replaced by "-" when the dates were set manually, since
            // dateInterval may then be stale.
            return String.Format("Parameter: [{0}], isInterval: [{1}], Interval: [{2}], Value: [{3} - {4}]",
                Name, isInterval, isInterval ? dateInterval.ToString() : "-",
                startDate.ToShortDateString(),
                endDate.ToShortDateString());
        }

        //------------------------------------------------------

        private DateTime endDate;
        private bool isInterval;
        private DateInterval dateInterval;
    }
}
