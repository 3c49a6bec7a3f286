/*
 * Contract that creates an IDataProcessor from a type name and report parameters.
 */
using MXreport.Types;

namespace Cyronex.ReportBuilder.DataProcessor
{
	public interface IDataProcessorFactory
	{
		IDataProcessor CreateByType( string Type, CustomReportParameter.ParameterCollection parameters );
	}
}
