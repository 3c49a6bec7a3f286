using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyronex.Utils;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.CDR
{
	/// <summary>
	/// Row of the column properties window that picks the column's call summary function among
	/// those its element supports.
	/// </summary>
	public class CDRCallSummaryProperty : BaseColumnProperty
	{
		readonly ComboBox cbFunction = new ComboBox { Location = new Point(114, 2), Width = 198, DropDownStyle = ComboBoxStyle.DropDownList, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };

		public CDRCallSummaryProperty()
		{
			Controls.Add(new Label { Text = "Call Summary", AutoSize = true, BackColor = Color.Transparent, Location = new Point(5, 5) });
			Controls.Add(cbFunction);
			Height = 28;
		}

		internal override void InitControl()
		{
			cbFunction.Items.Clear();
			foreach (var f in ReportColumn.Element.SupportedCSFCollection())
			{
				string description = EnumUtils.GetDescription(f);
				if (!string.IsNullOrEmpty(description))
					cbFunction.Items.Add(description);
			}
		}

		internal override void LoadData()
		{
			cbFunction.SelectedItem = ReportColumn.CSFDisplayName;
		}

		internal override RefreshMethod SaveData()
		{
			string selected = (string)cbFunction.SelectedItem;
			if (selected == null || selected == ReportColumn.CSFDisplayName)
				return RefreshMethod.NotRequired;
			ReportColumn.CSFDisplayName = selected;
			SomethingChanged = true;
			// The call summary rows are computed while the data is processed.
			return RefreshMethod.FullRefresh;
		}
	}
}
