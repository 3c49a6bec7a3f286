/*
 * Internal contract that turns a parsed ReportParameter description into a concrete Parameter.
 */
using MXreport.Types.CustomReportXmlElements;

namespace MXreport.Types.CustomReportParameter
{
    interface IParameterFactory
    {
        Parameter Create(ReportParameter reportParameter);
    }
}
