/*
 * Contract for a step that processes a DataSet and reports success as a bool.
 */
using System.Data;
using MXreport.Types;

namespace Cyronex.ReportBuilder.DataProcessor
{
	public interface IDataProcessor
	{
		bool Process( DataSet dataSet );
	}
}
