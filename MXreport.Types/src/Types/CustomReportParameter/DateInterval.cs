/*
 * Named report date intervals numbered 0 to 10 from YearToDate; ValueVisitor turns each into its
 * name.
 */
namespace MXreport.Types.CustomReportParameter
{
    public enum DateInterval
    {
        YearToDate = 0,
        MonthToDate,
        WeekToDate,
        LastYear,
        LastMonth,
        LastWeek,
        Yesterday,
        Today,
        Last2Days,
        Last3Days,
        Last7Days
    }
}
