using System.Drawing;
using System.Windows.Forms;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.CDR
{
	/// <summary>
	/// Row of the column properties window that switches ReportColumn.HideDuplicates.
	/// </summary>
	public class CDRHideDuplicateValuesProperty : BaseColumnProperty
	{
		readonly CheckBox chkHide = new CheckBox { Text = "Hide duplicate values within a call", AutoSize = true, BackColor = Color.Transparent, Location = new Point(5, 4) };

		public CDRHideDuplicateValuesProperty()
		{
			Controls.Add(chkHide);
			Height = 26;
		}

		internal override void LoadData()
		{
			chkHide.Checked = ReportColumn.HideDuplicates;
		}

		internal override RefreshMethod SaveData()
		{
			if (chkHide.Checked == ReportColumn.HideDuplicates)
				return RefreshMethod.NotRequired;
			ReportColumn.HideDuplicates = chkHide.Checked;
			SomethingChanged = true;
			// Duplicates are blanked in the data while it is processed.
			return RefreshMethod.FullRefresh;
		}
	}
}
