using Cyronex.Utils;

namespace MXreport.ReportEngines {
	// The implementation of this interface is a main class of report engine.
	internal interface IReportEngine {
		/// <summary>
		/// Init is expected to set Template and Report before generation starts.
		/// </summary>
		FastReport.Report	Report {get; set; }					// Report that we will generate.
		System.Data.DataSet	DataSet {get; set;}					// Data that is displayed in the report
		ReportTemplate		Template {get; set;}				// Report template to generate from
		bool				Cancelled {get; set;}				// This flag is raised when user cancels the report generation 

		void				Init (ReportTemplate template, FastReport.Report report);
		bool				VerifyLicense();

		/// <summary>
		/// May be null; DataProcessor and ReportProducer must be set.
		/// </summary>
		IDataViewProducer	VirtualDataProvider {get; set;}		// Optional interface to attach to specialized data view provider that will observe and reshape the tree view data
		IReportDataProcessor DataProcessor {get; set;}			// Mandatory interface to attach to the data processor.
		IReportViewProducer ReportProducer {get; set;}			// Mandatory interface to attach to the report producer.
	}
}
