using System.Data;
using Cyronex.ReportBuilder;
using MySql.Data.MySqlClient;

namespace MXreport.InternalClasses
{
	/// <summary>
	/// Runs the queries of custom (.frx) reports on one opened connection.
	/// </summary>
	class CustomReportDataProvider : IReportDataProvider
	{
		readonly MySqlConnection connection;

		public CustomReportDataProvider(MySqlConnection connection)
		{
			this.connection = connection;
		}

		public DataTable ExecuteQuery(string query)
		{
			return GD.Instance.ConnectionManager.ExecuteQuery(query, connection);
		}
	}
}
