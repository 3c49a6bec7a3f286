/*
 * Lets the user choose, in a drop-down, one of the seconds display formats that the column's
 * extender supports, and writes the choice back to that extender. InitControl fills the list with
 * the descriptions of the supported formats, and LoadData then selects the description of the
 * current format, so it must run after InitControl. SaveData maps the selected description back to
 * its enum value and asks for a refresh of this column only when the format really changed.
 */
using System.Drawing;
using System.Windows.Forms;
using Cyronex.Utils;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
	/// <summary>
	/// Row of the column properties window that picks how the extender shows seconds, among the
	/// formats it supports.
	/// </summary>
	public class SecondsDisplayFormatProperty : BaseColumnProperty
	{
		/// <summary>
		/// DropDownList allows only listed items, so SaveData only ever converts a description that
		/// InitControl added.
		/// </summary>
		readonly ComboBox cbFormat = new ComboBox { Location = new Point(114, 2), Width = 198, DropDownStyle = ComboBoxStyle.DropDownList, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };

		public SecondsDisplayFormatProperty()
		{
			Controls.Add(new Label { Text = "Time Format", AutoSize = true, BackColor = Color.Transparent, Location = new Point(5, 5) });
			Controls.Add(cbFormat);
			Height = 28;
		}

		ISecondsDisplayFormat Extender
		{
			get { return ReportColumn.Extender as ISecondsDisplayFormat; }
		}

		internal override void InitControl()
		{
			// Clearing first keeps the list from growing when the control is initialised again.
			cbFormat.Items.Clear();
			foreach (SecondsDisplayFormat f in Extender.GetSupportedSecondsDisplayFormats())
				cbFormat.Items.Add(EnumUtils.GetDescription(f));
		}

		internal override void LoadData()
		{
			cbFormat.SelectedItem = EnumUtils.GetDescription(Extender.DisplayFormat);
		}

		internal override RefreshMethod SaveData()
		{
			// With nothing selected there is nothing to store, and the extender keeps its format.
			if (cbFormat.SelectedItem == null)
				return RefreshMethod.NotRequired;
			var format = EnumUtils.FromDescription<SecondsDisplayFormat>((string)cbFormat.SelectedItem);
			// An unchanged format leaves SomethingChanged untouched and needs no redraw.
			if (format == Extender.DisplayFormat)
				return RefreshMethod.NotRequired;
			Extender.DisplayFormat = format;
			SomethingChanged = true;
			return RefreshMethod.ThisColumn;
		}
	}
}
