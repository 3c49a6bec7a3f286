/*
 * Tells a value request whether its result is for display, the clipboard or size measurement.
 */
namespace MXreport.ReportDataView {
	enum NodeGetValueReason {
		ForDisplay,
		ForClipboard,
		ForSizeMeasure
	}
}
