/*
 * Edits a column's title in one text box: LoadData copies the title in, and SaveData writes it
 * back only when the text differs, marking the change and asking for a refresh of this column
 * alone.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MXreport.ReportDataView
{
	/// <summary>
	/// Row of the column properties window that edits the column's title (ReportColumn.DisplayName).
	/// </summary>
	public class EditTitleProperty : BaseColumnProperty
	{
		readonly TextBox tbTitle = new TextBox { Location = new Point(114, 2), Width = 198, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };

		public EditTitleProperty()
		{
			Controls.Add(new Label { Text = "Title", AutoSize = true, BackColor = Color.Transparent, Location = new Point(5, 5) });
			Controls.Add(tbTitle);
			Height = 27;
		}

		internal override void LoadData()
		{
			tbTitle.Text = ReportColumn.DisplayName;
		}

		internal override RefreshMethod SaveData()
		{
			// An unchanged title leaves SomethingChanged unset and asks for no refresh.
			if (tbTitle.Text == ReportColumn.DisplayName)
				return RefreshMethod.NotRequired;
			ReportColumn.DisplayName = tbTitle.Text;
			SomethingChanged = true;
			return RefreshMethod.ThisColumn;
		}
	}
}
