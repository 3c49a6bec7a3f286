/*
 * Three refresh scopes, ordered from none, through one column, to a full refresh.
 */
namespace MXreport.ReportDataView {
	public enum RefreshMethod {
		NotRequired,
		ThisColumn,
		FullRefresh,
	}
}
