using FastReport;
using MXreport.Types.CustomReportParameter;

namespace Cyronex.ReportBuilder
{
    internal static class ParameterCollectionExtensions
    {
        /// <summary>
        /// Hands every "Name.Part" value of the parameters (as the SQL placeholders see them) to the report,
        /// whose texts read them as [Name.Part].
        /// </summary>
        public static void ApplyToReport(this ParameterCollection parameters, Report report)
        {
            var values = new AccumulateValuesVisitor();
            foreach (Parameter p in parameters.Parameters.Values)
                p.Accept(values);
            foreach (var value in values.Parameters)
                report.SetParameterValue(value.Key, value.Value);
        }
    }
}
