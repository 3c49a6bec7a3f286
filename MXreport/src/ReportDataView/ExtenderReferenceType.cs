/*
 * An internal enum of reference kinds in which None is zero and therefore the default.
 */
namespace MXreport.ReportDataView {
	internal enum ExtenderReferenceType {
		None,
		CDRSessionId,
	}
}
