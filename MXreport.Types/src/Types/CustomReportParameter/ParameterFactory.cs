/*
 * Builds concrete Parameter objects from ReportParameter descriptions. Create checks that Type and
 * Name are present, picks a builder by exact match of Type against the Constants strings, and then
 * copies Caption and Display onto the result. Each builder reads the Value string, treating null
 * or empty as a default (today, all day, now, empty text or empty selection) and parsing anything
 * else by its own format. The time zone given at construction fixes what "today" and "now" mean
 * for date intervals and timestamps. The auxiliary lists are consulted only for user lists.
 */
using Cyronex.Utils;
using MXreport.Types.CustomReportXmlElements;
using MXreport.UI.TemplateElements;
using System;

namespace MXreport.Types.CustomReportParameter
{
    public class ParameterFactory : IParameterFactory
    {
        /// <summary>
        /// Literal strings matched against ReportParameter.Type and Value. The comparisons use ==,
        /// so matching is exact and case-sensitive.
        /// </summary>
        public static class Constants
        {
            public static class UserList
            {
                public const string Type = "UserList";
                public const string ValueAllUsers = "All Users";
                /// <summary>
                /// Separates the stored value from its display label; for example, "abc#Sales"
                /// gives value "abc" and label "Sales".
                /// </summary>
                public const char Delimiter = '#';
            }

            public static class Extension
            {
                public const string Type = "Extension";
                public const char Delimiter = '#';
            }

            public static class PresencesList
            {
                public const string Type = "PresencesList";
            }

            public static class PresencesAgtList
            {
                public const string Type = "PresencesAgtList";
            }

            public static class String
            {
                public const string Type = "String";
            }

            public static class DateSpan
            {
                public const string Type = "DateSpan";
                /// <summary>
                /// Prefix of an explicit range, in the form "Select", one separator character, then
                /// start and end separated by a space.
                /// </summary>
                public const string ValueSelect = "Select";
                public const string ValueYearToDate = "YearToDate";
                public const string ValueMonthToDate = "MonthToDate";
                public const string ValueWeekToDate = "WeekToDate";
                public const string ValueLastYear = "LastYear";
                public const string ValueLastMonth = "LastMonth";
                public const string ValueLastWeek = "LastWeek";
                public const string ValueYesterday = "Yesterday";
                public const string ValueToday = "Today";
                public const string ValueLast2Days = "Last2Days";
                public const string ValueLast3Days = "Last3Days";
                public const string ValueLast7Days = "Last7Days";
            }

            public static class TimeSpan
            {
                public const string Type = "TimeSpan";
                public const string ValueSelect = "Select";
                /// <summary>
                /// Names the 00:00:00–23:59:59 span that TimeSpanParameter also uses when no value
                /// is given.
                /// </summary>
                public const string ValueAllDayLong = "AllDayLong";
            }

            public static class TimeStamp
            {
                public const string Type = "TimeStamp";
            }
        }

        /// <summary>
        /// Resolves "today" for DateSpan intervals and "now" for TimeStamp defaults.
        /// </summary>
        TimeZoneInfo timeZone;

        /// <summary>
        /// May be null, in which case CreateUserList leaves the parameter without an auxiliary
        /// list.
        /// </summary>
        AuxiliaryLists auxiliaryLists;
        
        public ParameterFactory(TimeZoneInfo tzInfo, AuxiliaryLists auxiliaryLists)
        {
            timeZone = tzInfo;
            this.auxiliaryLists = auxiliaryLists;
        }


        public Parameter Create(ReportParameter reportParameter)
        {
            // Checked before dispatch so that every builder can rely on a non-empty Name.
            // reportParameter itself must not be null.
            if (String.IsNullOrEmpty(reportParameter.Type) || String.IsNullOrEmpty(reportParameter.Name))
            {
                throw new ReportBuilderException("Report parameter can not have empty Type or Name.");
            }

            Parameter parameter = null;
            // Types are compared one after another with case-sensitive equality, so "datespan"
            // would reach the final else.
            if (reportParameter.Type == Constants.DateSpan.Type)
            {
                parameter = CreateDateSpan(reportParameter);
            }
            else if (reportParameter.Type == Constants.TimeSpan.Type)
            {
                parameter = CreateTimeSpan(reportParameter);
            }
            else if (reportParameter.Type == Constants.TimeStamp.Type)
            {
                parameter = CreateTimeStamp(reportParameter);
            }
            else if (reportParameter.Type == Constants.String.Type)
            {
                parameter = CreateString(reportParameter);
            }
            else if (reportParameter.Type == Constants.UserList.Type)
            {
                parameter = CreateUserList(reportParameter);
            }
            else if (reportParameter.Type == Constants.Extension.Type)
            {
                parameter = CreateExtension(reportParameter);
            }
            else if (reportParameter.Type == Constants.PresencesList.Type)
            {
                parameter = CreatePresencesList(reportParameter);
            }
            else if (reportParameter.Type == Constants.PresencesAgtList.Type)
            {
                parameter = CreatePresencesAgtList(reportParameter);
            }
            else
            {
                // Any type without a branch here is rejected rather than ignored, and the whole
                // Create call raises.
                throw new ReportBuilderException("Unrecognized report parameter type: "+reportParameter.Type);
            }

            // Applied after construction because the subclass constructors pass only a name to the
            // base. They therefore start with an empty caption and DisplayUI false, which these
            // lines overwrite.
            parameter.Caption = reportParameter.Caption;
            parameter.DisplayUI = reportParameter.Display;

            return parameter;
        }

        private Parameter CreateDateSpan(ReportParameter reportParameter)
        {
            Parameter parameter = null;

            // A missing value defaults to the single day Today.
            if (string.IsNullOrEmpty(reportParameter.Value))
            {
                //value is not set - create DateSpanParameter with Interval=Today
                parameter = new DateSpanParameter(reportParameter.Name, DateInterval.Today, timeZone);
            }
            else if (reportParameter.Value.StartsWith(Constants.DateSpan.ValueSelect))
            {
                //value is set to specific startDate and endDate
                var parts = reportParameter.Value.Substring(7).Split(' ');
                // Substring(7) skips the six letters of "Select" plus one separator. Splitting the
                // rest on spaces puts the start in parts[0] and the end in parts[1]; any further
                // parts are ignored.
                var start = DateTimeUtils.TryParceDateFromDb(parts[0]);
                var end = DateTimeUtils.TryParceDateFromDb(parts[1]);
                // A date that fails to parse falls back to Today instead of raising, so a stored
                // range with an unreadable date yields the current day.
                if (!start.HasValue || !end.HasValue)
                {
                    parameter = new DateSpanParameter(reportParameter.Name, DateInterval.Today, timeZone);
                }
                else
                {
                    // The DateSpanParameter constructor orders the two dates and drops their time
                    // parts, so reversed input is accepted.
                    parameter = new DateSpanParameter(reportParameter.Name, start.Value, end.Value);
                }
            }
            else if (reportParameter.Value == Constants.DateSpan.ValueYearToDate)
            {
                // Each named value maps to the DateInterval of the same name. The dates are
                // resolved at creation time, in the factory's time zone, not when the report runs.
                parameter = new DateSpanParameter(reportParameter.Name, DateInterval.YearToDate, timeZone);
            }
            else if (reportParameter.Value == Constants.DateSpan.ValueMonthToDate)
            {
                parameter = new DateSpanParameter(reportParameter.Name, DateInterval.MonthToDate,timeZone);
            }
            else if (reportParameter.Value == Constants.DateSpan.ValueWeekToDate)
            {
                parameter = new DateSpanParameter(reportParameter.Name, DateInterval.WeekToDate, timeZone);
            }
            else if (reportParameter.Value == Constants.DateSpan.ValueLastYear)
            {
                parameter = new DateSpanParameter(reportParameter.Name, DateInterval.LastYear, timeZone);
            }
            else if (reportParameter.Value == Constants.DateSpan.ValueLastMonth)
            {
                parameter = new DateSpanParameter(reportParameter.Name, DateInterval.LastMonth, timeZone);
            }
            else if (reportParameter.Value == Constants.DateSpan.ValueLastWeek)
            {
                parameter = new DateSpanParameter(reportParameter.Name, DateInterval.LastWeek, timeZone);
            }
            else if (reportParameter.Value == Constants.DateSpan.ValueYesterday)
            {
                parameter = new DateSpanParameter(reportParameter.Name, DateInterval.Yesterday, timeZone);
            }
            else if (reportParameter.Value == Constants.DateSpan.ValueToday)
            {
                parameter = new DateSpanParameter(reportParameter.Name, DateInterval.Today, timeZone);
            }
            else if (reportParameter.Value == Constants.DateSpan.ValueLast2Days)
            {
                parameter = new DateSpanParameter(reportParameter.Name, DateInterval.Last2Days, timeZone);
            }
            else if (reportParameter.Value == Constants.DateSpan.ValueLast3Days)
            {
                parameter = new DateSpanParameter(reportParameter.Name, DateInterval.Last3Days, timeZone);
            }
            else if (reportParameter.Value == Constants.DateSpan.ValueLast7Days)
            {
                parameter = new DateSpanParameter(reportParameter.Name, DateInterval.Last7Days, timeZone);
            }
            else
            {
                // Unlike an unreadable Select range, an unknown word here is an error.
                throw new ReportBuilderException("Cannot parse Value='"+reportParameter.Value +"' in DateSpan parameter");
            }

            return parameter;
        }

        private Parameter CreateTimeSpan(ReportParameter reportParameter)
        {
            Parameter parameter = null;
            // An empty value means the whole day.
            if (string.IsNullOrEmpty(reportParameter.Value))
            {
                //value is not set - create all-day-long TimeSpanParameter
                parameter = new TimeSpanParameter(reportParameter.Name);
            }
            else if (reportParameter.Value.StartsWith(Constants.TimeSpan.ValueSelect))
            {
                //value is set to startTime and endTime
                var parts = reportParameter.Value.Substring(7).Split(' ');
                // Same layout as the DateSpan Select form, but each part is parsed as a time of
                // day.
                var start = DateTimeUtils.TryParceTimeFromDb(parts[0]);
                var end = DateTimeUtils.TryParceTimeFromDb(parts[1]);
                // If either time is unreadable, the result is the all-day span instead of an
                // error.
                if (!start.HasValue || !end.HasValue)
                {
                    parameter = new TimeSpanParameter(reportParameter.Name);
                }
                else
                {
                    // TimeSpanParameter keeps only the hour, minute and second of these values.
                    parameter = new TimeSpanParameter(reportParameter.Name, start.Value, end.Value);
                }
            }
            else if (reportParameter.Value == Constants.TimeSpan.ValueAllDayLong)
            {
                parameter = new TimeSpanParameter(reportParameter.Name);
            }
            else
            {
                throw new ReportBuilderException("Cannot parse Value='"+reportParameter.Value +"' in TimeSpan parameter");
            }
            return parameter;
        }

        private Parameter CreateTimeStamp(ReportParameter reportParameter)
        {
            Parameter parameter = null;
            if (string.IsNullOrEmpty(reportParameter.Value))
            {
                //value is not set - create TimeStampParameter with time point = 
                //current time in the factory's time zone
                parameter = new TimeStampParameter(
                    reportParameter.Name, DateTimeUtils.Now(timeZone));
            }
            else
            {
                // value is promised to be in DB format "YYYY-MM-DD HH:mm:SS"
                var point = DateTimeUtils.TryParceDateTimeFromDb(reportParameter.Value);
                // A value that cannot be parsed also falls back to the current time in the
                // factory's zone; this builder has no error branch.
                if (point.HasValue)
                {
                    parameter = new TimeStampParameter(reportParameter.Name, point.Value);
                }
                else
                {
                    parameter = new TimeStampParameter(
                    reportParameter.Name, DateTimeUtils.Now(timeZone));
                }
            }
            return parameter;
        }

        private Parameter CreateString(ReportParameter reportParameter)
        {
            Parameter parameter = null;

            // Null is turned into an empty string, so StringParameter.Value is never null from
            // here. Such a parameter reports IsValid false.
            if (string.IsNullOrEmpty(reportParameter.Value))
            {
                parameter = new StringParameter(reportParameter.Name, string.Empty);
            }
            else
            {
                parameter = new StringParameter(reportParameter.Name, reportParameter.Value);
            }

            return parameter;
        }


        private Parameter CreateUserList(ReportParameter reportParameter)
        {
            Parameter parameter = null;
            AuxiliaryList auxiliaryList = null;

            // The lookup happens only when both a lists collection and a list name exist;
            // otherwise auxiliaryList stays null.
            if (auxiliaryLists != null && !string.IsNullOrEmpty(reportParameter.AuxiliaryList))
            {
                auxiliaryList = auxiliaryLists.FindDirectoryByName(reportParameter.AuxiliaryList);
            }

            if (string.IsNullOrEmpty(reportParameter.Value))
            {
                parameter = new UserListParameter(reportParameter.Name, string.Empty, string.Empty,auxiliaryList);
            }
            else
            {
                // Splits on '#'. "abc" gives value "abc" and an empty label, while "abc#Sales#x"
                // ignores "x". For a non-null string, Split returns at least one element, so
                // values[0] is present.
                string[] values = reportParameter.Value.Split(Constants.UserList.Delimiter);
                string value = values.Length > 0 ? values[0] : string.Empty;
                string displayValue = values.Length > 1 ? values[1] : string.Empty;

                // With an empty value part, for example "#Sales", the constructor replaces the
                // label with "All Users".
                parameter = new UserListParameter(reportParameter.Name, value, displayValue, auxiliaryList);
            }

            return parameter;
        }

        private Parameter CreateExtension(ReportParameter reportParameter)
        {
            Parameter parameter = null;

            if (string.IsNullOrEmpty(reportParameter.Value))
            {
                parameter = new ExtensionParameter(reportParameter.Name, string.Empty, string.Empty);
            }
            else
            {
                // Same value#label format as user lists, but without an auxiliary list.
                string[] values = reportParameter.Value.Split(Constants.Extension.Delimiter);
                string value = values.Length > 0 ? values[0] : string.Empty;
                string displayValue = values.Length > 1 ? values[1] : string.Empty;

                parameter = new ExtensionParameter(reportParameter.Name, value, displayValue);
            }

            return parameter;
        }

        private Parameter CreatePresencesList(ReportParameter reportParameter)
        {
            Parameter parameter = null;

            if (string.IsNullOrEmpty(reportParameter.Value))
            {
                parameter = new PresencesParameter(reportParameter.Name, string.Empty, string.Empty);
            }
            else
            {
                // Uses the Extension delimiter, which is the same '#' character as the user list
                // one.
                string[] values = reportParameter.Value.Split(Constants.Extension.Delimiter);
                string value = values.Length > 0 ? values[0] : string.Empty;
                string displayValue = values.Length > 1 ? values[1] : string.Empty;

                parameter = new PresencesParameter(reportParameter.Name, value, displayValue);
            }

            return parameter;
        }

        private Parameter CreatePresencesAgtList(ReportParameter reportParameter)
        {
            Parameter parameter = null;

            if (string.IsNullOrEmpty(reportParameter.Value))
            {
                parameter = new PresencesAgtParameter(reportParameter.Name, string.Empty, string.Empty);
            }
            else
            {
                // Parsed exactly like CreatePresencesList; only the resulting type differs.
                string[] values = reportParameter.Value.Split(Constants.Extension.Delimiter);
                string value = values.Length > 0 ? values[0] : string.Empty;
                string displayValue = values.Length > 1 ? values[1] : string.Empty;

                parameter = new PresencesAgtParameter(reportParameter.Name, value, displayValue);
            }

            return parameter;
        }

    }
}
