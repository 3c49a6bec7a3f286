/*
 * Contract for building a report DataSet from a collection of dataset table descriptions, or a
 * single DataTable from one description, both under the given parameters.
 */
using MXreport.Types;
using System.Data;
using System.Collections.Generic;

namespace Cyronex.ReportBuilder
{
	public interface IDataFactory
	{
		DataSet CreateDataSet( ICollection<CustomReportXmlElements.DatasetTable> tables, CustomReportParameter.ParameterCollection parameters );
		DataTable CreateDataTable( CustomReportXmlElements.DatasetTable table, CustomReportParameter.ParameterCollection parameters );
	}
}
