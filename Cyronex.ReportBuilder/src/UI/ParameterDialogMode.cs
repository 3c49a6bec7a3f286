/*
 * Two dialog modes, RunReport and SetConditions, with explicit values 0 and 1.
 */
namespace Cyronex.ReportBuilder.UI
{
	public enum ParameterDialogMode
	{
		RunReport = 0,
		SetConditions = 1
	}
}
