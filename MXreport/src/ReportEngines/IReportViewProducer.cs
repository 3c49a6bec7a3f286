namespace MXreport.ReportEngines {
	internal interface IReportViewProducer {
		/// <summary>
		/// Returns false when the template could not be built.
		/// </summary>
		bool CreateReportTemplate();
		IReportEngine Engine {get; set;}		// Any implementation must expose reference to the report engine.
	}
}
