using System.Data;
using System.Data.Common;

namespace MXreport.ReportEngines {
	// A data processor gets raw data from the database and presents
	// them in the form of data set. This data set later is conveyed to
	// the data view in the UI, and is used by the producer to build the report template.
	internal interface IReportDataProcessor {
		// Calls the IDataAdapter.Fill () function to query the database and
		// fill the data set with data.
		bool				ProcessData (DbDataAdapter [] dataAdapter);

		// Recompute (rebuild) columns in the collection.
		bool				RefreshColumns (ReportColumn [] columnsToRefresh);

		// Exposed to get reference to the data collections when using this data processor in outer engine
		IReportEngine		Engine {get; set; }

		// Data set, resulted from data process, contains the report data.
		// Data set is expected to have specific metadata provided for report production.
		DataSet	 DataSet {get;}
	}
}
