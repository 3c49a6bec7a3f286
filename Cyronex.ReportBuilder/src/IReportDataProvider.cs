/*
 * Contract that runs a query string and returns its result as a DataTable.
 */
using System.Data;

namespace Cyronex.ReportBuilder
{
	public interface IReportDataProvider
	{
		DataTable ExecuteQuery( string query );
	}
}
