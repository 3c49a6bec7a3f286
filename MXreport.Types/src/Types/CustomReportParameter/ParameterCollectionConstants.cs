/*
 * Holds the fixed key strings that name the report's date-span and time-span parameters.
 */
using MXreport.Types.CustomReportXmlElements;

namespace MXreport.Types.CustomReportParameter
{
    public static class ParameterCollectionConstants
    {
        public const string ReportDateSpan = @"ReportDateSpan";
        public const string ReportTimeSpan = @"ReportTimeSpan";
    }
}
