/*
 * Contract for building FastReport reports from a template path: creating the Report with or
 * without parameters, reading and saving its parameters, and building its DataSet. Callers can
 * register handlers that return a parent template's DataSet or SQL query for given parameters.
 */
using System.Data;
using FastReport;
using MXreport.Types;

namespace Cyronex.ReportBuilder
{
	public delegate DataSet GetParentDatasetHandler( CustomReportParameter.ParameterCollection parameters, string parentTemplatePath );
	public delegate string GetParentSqlQueryHandler( CustomReportParameter.ParameterCollection parameters, string parentTemplatePath );

	public interface IReportFactory
	{
		void RegisterGetParentDatasetHandler( GetParentDatasetHandler handler );

		void RegisterGetParentSqlQueryHandler( GetParentSqlQueryHandler handler );

		Report CreateReport( string path );

		Report CreateReport( string path, CustomReportParameter.ParameterCollection parameters );

		CustomReportParameter.ParameterCollection ExtractParameters( string path );

		bool SaveParametersToReport( string path, CustomReportParameter.ParameterCollection parameters );

		DataSet CreateReportDataSet( string path, CustomReportParameter.ParameterCollection parameters );
	}
}
