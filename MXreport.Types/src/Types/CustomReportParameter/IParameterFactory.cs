/*
 * Turns a ReportParameter element into a Parameter object through a single Create method.
 */
using MXreport.Types.CustomReportXmlElements;

namespace MXreport.Types.CustomReportParameter
{
    public interface IParameterFactory
    {
        Parameter Create(ReportParameter reportParameter);
    }
}
