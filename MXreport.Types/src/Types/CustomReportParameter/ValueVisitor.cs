/*
 * Converts a report parameter into one string: each Visit overload writes its result to Value,
 * which the caller reads afterwards. Ranges become a keyword or a "Select start end" form, and
 * list-like parameters join value and display text with "#".
 */
using MXreport.Types.CustomReportParameter;
using Cyronex.Utils;

namespace MXreport.Types.CustomReportParameter
{
    public class ValueVisitor : IParameterVisitor
    {
        /// <summary>
        /// Null until the first Visit call; afterwards it holds the result of the most recent call,
        /// since each visit overwrites it.
        /// </summary>
        public string Value { get; private set; }

        public void Visit(DateSpanParameter dataSpan)
        {
            // Each of the eleven DateInterval members maps to its own name; an Interval value
            // outside the enum matches no case and leaves Value unchanged.
            if (dataSpan.IsInterval) {
                switch (dataSpan.Interval) {
                    case DateInterval.LastYear:   Value = "LastYear";   break;
                    case DateInterval.LastMonth:  Value = "LastMonth";  break;
                    case DateInterval.LastWeek:   Value = "LastWeek";   break;
                    case DateInterval.MonthToDate:Value = "MonthToDate";break;
                    case DateInterval.Today:      Value = "Today";      break;
                    case DateInterval.WeekToDate: Value = "WeekToDate"; break;
                    case DateInterval.YearToDate: Value = "YearToDate"; break;
                    case DateInterval.Yesterday:  Value = "Yesterday";  break;
                    case DateInterval.Last2Days:  Value = "Last2Days";  break;
                    case DateInterval.Last3Days:  Value = "Last3Days";  break;
                    case DateInterval.Last7Days:  Value = "Last7Days";  break;
                }
            }
            else {
                // An explicit range becomes "Select" followed by the start and end dates, each
                // formatted by ToDbDate and separated by single spaces.
                Value = "Select " + dataSpan.StartDate.ToDbDate() + " " + dataSpan.EndDate.ToDbDate();
            }
        }

        public void Visit(TimeSpanParameter timeSpan)
        {
            // A whole-day span becomes the keyword AllDayLong and its start and end times are not
            // used; otherwise the times follow "Select" as with dates.
            if (timeSpan.IsAllDayLong) {
                Value = "AllDayLong";
            }
            else
            {
                Value = "Select " + timeSpan.StartTime.ToDbTime() + " " + timeSpan.EndTime.ToDbTime();
            }
        }

        public void Visit(TimeStampParameter timeStamp)
        {
            Value = timeStamp.Value.ToDbDateTime();
        }

        public void Visit(StringParameter stringParameter)
        {
            Value = stringParameter.Value;
        }

        public void Visit(UserListParameter userListParameter)
        {
            // For example, Value 12 and DisplayValue Sales give "12#Sales"; the extension and
            // presence overloads below build the same form.
            Value = userListParameter.Value + "#" + userListParameter.DisplayValue;
        }

        public void Visit(ExtensionParameter extensionParameter)
        {
            Value = extensionParameter.Value + "#" + extensionParameter.DisplayValue;
        }

        public void Visit(PresencesParameter arg)
        {
            Value = arg.Value + "#" + arg.DisplayValue;
        }

        public void Visit(PresencesAgtParameter arg)
        {
            Value = arg.Value + "#" + arg.DisplayValue;
        }
    }
}
