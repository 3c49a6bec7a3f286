/*
 * Stores a time-of-day window whose start and end are pinned to the first day of year 1, so only
 * hours, minutes and seconds take part in comparisons. Without explicit times, and after
 * SetAllDayLong, the window is 00:00:00 to 23:59:59. IsAllDayLong recognises that window by exact
 * equality.
 */
using System;

namespace MXreport.Types.CustomReportParameter
{
    public class TimeSpanParameter : Parameter
    {
        /// <summary>
        /// Shared anchor date for every stored time, the same day as DateTime.MinValue.
        /// </summary>
        public static readonly DateTime DummyDate = new DateTime(1, 1, 1);
        public static readonly DateTime DayStart = new DateTime(DummyDate.Year, DummyDate.Month, DummyDate.Day,0,0,0);
        /// <summary>
        /// Last whole second of the day. The setters truncate to seconds, so a fraction past
        /// 23:59:59 is never stored.
        /// </summary>
        public static readonly DateTime DayEnd = new DateTime(DummyDate.Year, DummyDate.Month, DummyDate.Day, 23, 59, 59);
        private DateTime startTime = DayStart;
        private DateTime endTime = DayEnd;

        public TimeSpanParameter(string name) :
            base(name)
        {
        }

        public TimeSpanParameter(string name, DateTime start, DateTime end) :
            base(name)
        {
            StartTime = start;
            EndTime = end;
        }
        
        public bool IsAllDayLong
        {
            // Any explicit 00:00:00–23:59:59 range also counts as all day.
            get { return startTime == DayStart && endTime == DayEnd; }
        }
        public void SetAllDayLong()
        {
            startTime = DayStart;
            endTime = DayEnd;
        }
        
        public DateTime StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                // Milliseconds and the original date are dropped; for example, 14:30:15.250 on any
                // day becomes 14:30:15 on the anchor date.
                startTime = new DateTime(DummyDate.Year, DummyDate.Month, DummyDate.Day,value.Hour , value.Minute, value.Second);
            }
        }

        public DateTime EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                endTime = new DateTime(DummyDate.Year, DummyDate.Month, DummyDate.Day, value.Hour, value.Minute, value.Second);
            }
        }

        public override bool IsValid()
        {
            // Overnight windows such as 22:00–02:00 are invalid because both ends share the same
            // date. Equal start and end times are valid.
            return startTime <= endTime;
        }

        public override void Accept(IParameterVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string ToString()
        {
            return "Parameter: [" + Name + "], Value: [" + startTime.ToLongTimeString() + " - "+ endTime.ToLongTimeString() + "]";
        }
    }
}
